/*
 * Tracks a task's lifecycle from New through Running to Completed, and links tasks into a tree.
 * Completing a node first completes its unfinished children with the same error, then reports to
 * its parent. The parent may then complete itself according to its CompleteStrategy flags, which
 * can ripple further upward. State is set before the OnComplete hook runs, so the State guards
 * stop repeated completion when calls loop back.
 */
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using ObvaTo.Data;

namespace ObvaTo.Services
{
    public class TaskBase
    {
        public TaskStateEnum State { get; private set; }

        # region Информация о завершении задачи.
        public ErrorEnum Error { get; private set; }
        # endregion

        /// <summary>
        /// Приоритет выполнения.
        /// </summary>
        public int Priority { get; set; }

        public TaskBase()
        {
            this.State = TaskStateEnum.New;
            // A value one below Ok marks a task with no result yet, so it never reads as Ok.
            this.Error = ErrorEnum.Ok - 1;
        }

        public void Run()
        {
            // Only a New task starts; calling Run on a running or completed task does nothing.
            if (this.State == TaskStateEnum.New)
                this.State = TaskStateEnum.Running;
        }

        public void Complete(ErrorEnum error)
        {
            // Completion happens once; later calls keep the first error and skip OnComplete.
            if (State != TaskStateEnum.Completed)
            {
                State = TaskStateEnum.Completed;
                Error = error;

                this.OnComplete(error);
            }
        }

        protected virtual void OnComplete(ErrorEnum error)
        {
        }
    }

    public class TaskNode : TaskBase
    {
        public TaskNode Parent { get; private set; }

        public TaskCompleteStrategyEnum CompleteStrategy { get; protected set; }

        public ReadOnlyCollection<TaskNode> Childs { get; private set; }
        private List<TaskNode> childs = new List<TaskNode>();

        public TaskNode(TaskNode parent)
        {
            this.Parent = parent;

            this.Childs = new ReadOnlyCollection<TaskNode>(this.childs);
        }

        protected override void OnComplete(ErrorEnum error)
        {
            foreach (var child in this.childs)
            {
                if (child.State != TaskStateEnum.Completed)
                    child.Complete(error);
            }

            if (this.Parent != null)
                this.Parent.OnCompleteChild(this);
        }

        protected virtual void OnCompleteChild(TaskNode task)
        {
            // With OnFirstError, the first child that finishes with any error other than Ok
            // completes this node with that error.
            if (this.State != TaskStateEnum.Completed && this.CompleteStrategy.HasFlag(TaskCompleteStrategyEnum.OnFirstError) && task.Error != ErrorEnum.Ok)
            {
                this.Complete(task.Error);
            }

            // With OnCompleteChilds, once every child is done the node takes the error of the
            // first failed child in list order, or Ok if none failed; children finishing Ok, E1,
            // E2 give E1.
            if (this.State != TaskStateEnum.Completed && this.CompleteStrategy.HasFlag(TaskCompleteStrategyEnum.OnCompleteChilds) && this.childs.All(c => c.State == TaskStateEnum.Completed))
            {
                var t = this.childs.FirstOrDefault(c => c.Error != ErrorEnum.Ok);

                this.Complete(t != null ? t.Error : ErrorEnum.Ok);
            }
        }

        protected void AddChild(TaskNode task)
        {
            if (task.Parent != this)
                task.Parent = this;

            this.childs.Add(task);
        }

        protected void RemoveChild(TaskNode task)
        {
            task.Parent = null;
            this.childs.Remove(task);
        }
    }
}
