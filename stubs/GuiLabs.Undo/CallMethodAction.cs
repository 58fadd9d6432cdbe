// Stand-in for the GuiLabs.Undo library: an action made of a delegate that does it and one
// that undoes it.
using System;

namespace GuiLabs.Undo
{
    public class CallMethodAction : IAction
    {
        private readonly Action execute;
        private readonly Action unexecute;

        public CallMethodAction(Action execute, Action unexecute)
        {
            this.execute = execute ?? throw new ArgumentNullException("execute");
            this.unexecute = unexecute ?? throw new ArgumentNullException("unexecute");
        }

        public void Execute()
        {
            execute();
        }

        public void UnExecute()
        {
            unexecute();
        }
    }
}
