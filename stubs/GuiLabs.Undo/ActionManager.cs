// Stand-in for the GuiLabs.Undo library: ActionManager, an undo/redo history.
// RecordAction runs an action and records it; Undo reverts the latest step and Redo runs it
// again. Recording a new step clears what could be redone. Actions recorded while a transaction
// is open are kept together and undone/redone as one step (undo reverts them latest first).
// An action recorded while another action is running (during RecordAction, Undo or Redo) is
// only run, not recorded: its effect belongs to the step that is running. While an action is
// running or a transaction is open there is nothing to undo or redo (CanUndo/CanRedo are false
// and Undo/Redo do nothing).
using System;
using System.Collections.Generic;

namespace GuiLabs.Undo
{
    public class ActionManager
    {
        private readonly Stack<IAction> undoStack = new Stack<IAction>();
        private readonly Stack<IAction> redoStack = new Stack<IAction>();
        private readonly Stack<Transaction> openTransactions = new Stack<Transaction>();
        private bool running;

        public bool CanUndo
        {
            get { return !running && openTransactions.Count == 0 && undoStack.Count > 0; }
        }

        public bool CanRedo
        {
            get { return !running && openTransactions.Count == 0 && redoStack.Count > 0; }
        }

        public void RecordAction(IAction action)
        {
            if (action == null)
            {
                throw new ArgumentNullException("action");
            }
            if (running)
            {
                action.Execute();
                return;
            }
            Run(action.Execute);
            if (openTransactions.Count > 0)
            {
                openTransactions.Peek().Actions.Add(action);
            }
            else
            {
                AddStep(action);
            }
        }

        public void Undo()
        {
            if (!CanUndo)
            {
                return;
            }
            var step = undoStack.Pop();
            Run(step.UnExecute);
            redoStack.Push(step);
        }

        public void Redo()
        {
            if (!CanRedo)
            {
                return;
            }
            var step = redoStack.Pop();
            Run(step.Execute);
            undoStack.Push(step);
        }

        /// <summary>Forgets the whole history (open transactions are left as they are).</summary>
        public void Clear()
        {
            undoStack.Clear();
            redoStack.Clear();
        }

        /// <summary>Opens a transaction; it stays open until committed or rolled back.</summary>
        public Transaction CreateTransaction()
        {
            var transaction = new Transaction(this);
            openTransactions.Push(transaction);
            return transaction;
        }

        /// <summary>Commits the innermost open transaction.</summary>
        public void CommitTransaction()
        {
            if (openTransactions.Count == 0)
            {
                throw new InvalidOperationException("CommitTransaction: no transaction is open.");
            }
            CloseTransaction(openTransactions.Peek(), rollback: false);
        }

        internal void CloseTransaction(Transaction transaction, bool rollback)
        {
            if (!transaction.IsOpen)
            {
                throw new InvalidOperationException("The transaction is already closed.");
            }
            if (openTransactions.Peek() != transaction)
            {
                throw new InvalidOperationException("A transaction nested in this one is still open.");
            }
            openTransactions.Pop();
            transaction.IsOpen = false;
            if (transaction.Actions.Count == 0)
            {
                return;
            }
            var group = new ActionGroup(transaction.Actions);
            if (rollback)
            {
                Run(group.UnExecute);
            }
            else if (openTransactions.Count > 0)
            {
                openTransactions.Peek().Actions.AddRange(transaction.Actions);
            }
            else
            {
                AddStep(group);
            }
        }

        private void AddStep(IAction step)
        {
            undoStack.Push(step);
            redoStack.Clear();
        }

        private void Run(Action body)
        {
            running = true;
            try
            {
                body();
            }
            finally
            {
                running = false;
            }
        }

        /// <summary>The actions of one committed transaction, as one undo step.</summary>
        private sealed class ActionGroup : IAction
        {
            private readonly IAction[] actions;

            public ActionGroup(List<IAction> actions)
            {
                this.actions = actions.ToArray();
            }

            public void Execute()
            {
                foreach (var action in actions)
                {
                    action.Execute();
                }
            }

            public void UnExecute()
            {
                for (int i = actions.Length - 1; i >= 0; i--)
                {
                    actions[i].UnExecute();
                }
            }
        }
    }
}
