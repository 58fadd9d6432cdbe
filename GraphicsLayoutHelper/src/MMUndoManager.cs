/*
 * Wraps a GuiLabs.Undo ActionManager so callers can record undoable work in two ways: as a single
 * do/undo pair, or as a transaction that groups everything recorded while an action runs. The two
 * run helpers publish ReflushUndoState with this manager as the payload, so listeners can re-query
 * CanUndo and CanRedo. Undo, Redo and the bare begin/end transaction methods publish nothing.
 */
using GuiLabs.Undo;
using System;

namespace GraphicsLayoutHelper
{
   public  class MMUndoManager
    {
        public MMUndoManager() {
            actionManager = new ActionManager();
        }
       
        private GuiLabs.Undo.ActionManager actionManager;

        /// <summary>
        /// 方便调用action的语法糖 run and register
        /// 不支持事务undo redo的动作 [标记 节点编辑完成，拖拽节点的相关操作]
        /// </summary>
        /// <param name="action"></param>
        /// <param name="undoAction"></param>
        public void RunAndRegisterUndoAction(System.Action action, System.Action undoAction)
        {
            System.Console.WriteLine("**************undo注册操作************" );
            // CallMethodAction pairs the forward and inverse delegates. RecordAction hands the
            // pair to the ActionManager, which executes the forward delegate and keeps the pair
            // for Undo.
            var actionExcutor = new CallMethodAction(action, undoAction);
            actionManager.RecordAction(actionExcutor);
            
            Infrastucture.EventAggregatorRepository.GetInstance().eventAggregator
                     .GetEvent<Notify.ReflushUndoState>().Publish(this);
        }
        /// <summary>
        /// 方便调用action的语法糖 在动作执行过程中 中的所有操作都会记录到一个事务中
        /// 支持事务 ，undo redo 动作[标记 编辑（删除 新增 修改）]
       /// </summary>
        /// <param name="action"></param>
       public void runActionInUndoTransaction(System.Action action)
        {
            // Every action recorded between CreateTransaction and CommitTransaction becomes one
            // undo step, so a single Undo reverses all of them.
            this.actionManager.CreateTransaction();
                action();
            this.actionManager.CommitTransaction();
            Infrastucture.EventAggregatorRepository.GetInstance().eventAggregator.GetEvent<Notify.ReflushUndoState>().Publish(this);
        }
        public void beginTransaction()
        {
            // Must be paired with endTransaction. Until then, recorded actions collect in the open
            // transaction instead of becoming separate undo steps.
            this.actionManager.CreateTransaction();
        }
        /// <summary>
        /// 解决底层使用事务问题 
        /// </summary>
        public void endTransaction()
        {
            this.actionManager.CommitTransaction();
        }
        /// <summary>
        /// undo
        /// </summary>
        public void Undo() {
            this.actionManager.Undo();
        }
        /// <summary>
        /// redo
        /// </summary>
        public void Redo() {
            this.actionManager.Redo();
        }
        /// <summary>
        /// undo redo动作查询
        /// </summary>
        /// <returns></returns>
        public bool CanUndo() {
            return this.actionManager.CanUndo;
        }
        public bool CanRedo() {
            return this.actionManager.CanRedo;
        }
    }
}
