/*
 * An immutable pair of message text and its type, used as one entry for the view to show.
 */
using System;
using WLAN_Access_Point.Logger;

namespace WLAN_Access_Point.ViewModels
{
    class MessageViewModel
    {
        public MessageViewModel(String message, MessageType messageType)
        {
            Message = message;
            MessageType = messageType;
        }

        public String Message { get; }
        public MessageType MessageType { get; }
    }
}
