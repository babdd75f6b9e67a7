/*
 * xUnit tests for the relay commands built on ObservableCommand. They check that CanExecute
 * follows the supplied function and that Execute runs the action. They also check that
 * CanExecuteChanged raised from a worker thread goes through the context that was current when the
 * command was created. Finally they check that the generic command rejects arguments of the wrong
 * type or null.
 */
using System;
using System.Threading;
using System.Threading.Tasks;
using Xunit;
using WLAN_Access_Point.Commands;

namespace WLAN_Access_Point.Tests
{
    public class CommandTests
    {
        [Fact]
        public void RelayCommandFollowsItsFunctionAndRunsItsAction()
        {
            bool canExecute = false;
            int executed = 0;
            int raised = 0;
            var command = new RelayCommand(() => executed++, () => canExecute);
            command.CanExecuteChanged += (sender, e) => raised++;

            Assert.False(command.CanExecute(null));
            canExecute = true;
            // Each RaiseCanExecuteChanged call counts one raise here, so raised goes from 0 to 1.
            command.RaiseCanExecuteChanged();
            Assert.Equal(1, raised);
            Assert.True(command.CanExecute(null));

            command.Execute(null);
            Assert.Equal(1, executed);
        }

        [Fact]
        public void CanExecuteChangedFromAnotherThreadGoesThroughTheCreatingThreadsContext()
        {
            var context = new RecordingContext();
            var previous = SynchronizationContext.Current;
            // The context is current only while the command is built, so the command captures it
            // while the test thread returns to its previous context.
            SynchronizationContext.SetSynchronizationContext(context);
            var command = new RelayCommand(() => { }, () => true);
            SynchronizationContext.SetSynchronizationContext(previous);
            int raised = 0;
            command.CanExecuteChanged += (sender, e) => raised++;

            // The thread-pool thread does not run on the captured context, so
            // RaiseCanExecuteChanged must take the Post path.
            Task.Run(() => command.RaiseCanExecuteChanged()).Wait();

            Assert.Equal(1, context.Posted);
            Assert.Equal(1, raised);
        }

        private class RecordingContext : SynchronizationContext
        {
            public int Posted;

            /// <summary>
            /// Runs the callback inline, so by the time Wait returns, both Posted and raised are 1.
            /// </summary>
            public override void Post(SendOrPostCallback d, object state)
            {
                Posted++;
                d(state);
            }
        }

        [Fact]
        public void GenericRelayCommandTakesOnlyItsType()
        {
            String received = null;
            var command = new RelayCommand<String>(s => received = s, s => s.Length > 0);

            // The test expects false for an int and for null, and expects Execute(42) to leave
            // received unchanged.
            Assert.False(command.CanExecute(42));
            Assert.False(command.CanExecute(null));
            Assert.False(command.CanExecute(""));
            command.Execute(42);
            Assert.Null(received);

            Assert.True(command.CanExecute("ssid"));
            command.Execute("ssid");
            Assert.Equal("ssid", received);
        }
    }
}
