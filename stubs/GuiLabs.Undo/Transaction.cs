// Stand-in for the GuiLabs.Undo library: a transaction opened by ActionManager.CreateTransaction.
// Every action recorded while it is open becomes part of one undo step. Transactions nest: an
// inner one, when committed, joins the outer one, and only the outermost commit makes the undo
// step. Dispose commits a transaction that is still open.
using System;
using System.Collections.Generic;

namespace GuiLabs.Undo
{
    public class Transaction : IDisposable
    {
        private readonly ActionManager manager;
        internal readonly List<IAction> Actions = new List<IAction>();

        internal Transaction(ActionManager manager)
        {
            this.manager = manager;
        }

        internal bool IsOpen { get; set; } = true;

        /// <summary>Closes the transaction, keeping what was recorded in it.</summary>
        public void Commit()
        {
            manager.CloseTransaction(this, rollback: false);
        }

        /// <summary>Closes the transaction, undoing what was recorded in it (latest first).</summary>
        public void Rollback()
        {
            manager.CloseTransaction(this, rollback: true);
        }

        public void Dispose()
        {
            if (IsOpen)
            {
                Commit();
            }
        }
    }
}
