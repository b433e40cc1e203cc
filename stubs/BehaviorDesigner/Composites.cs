// Stand-in for BehaviorDesigner (Opsive Behavior Designer): composites, decorators and the shared-bool compare.
using System.Collections.Generic;

namespace BehaviorDesigner.Runtime.Tasks
{
    public abstract class ParentTask : Task
    {
        public List<Task> children = new List<Task>();

        internal override void Init(BehaviorTree owner)
        {
            base.Init(owner);
            foreach (var child in children)
            {
                child.Init(owner);
            }
        }

        internal override void Abort()
        {
            foreach (var child in children)
            {
                child.Abort();
            }
            base.Abort();
        }
    }

    public class Sequence : ParentTask
    {
        private int index;

        public override void OnStart() => index = 0;

        public override TaskStatus OnUpdate()
        {
            for (; index < children.Count; index++)
            {
                var status = children[index].Run();
                if (status != TaskStatus.Success)
                {
                    return status;
                }
            }
            return TaskStatus.Success;
        }
    }

    public class Selector : ParentTask
    {
        private int index;

        public override void OnStart() => index = 0;

        public override TaskStatus OnUpdate()
        {
            for (; index < children.Count; index++)
            {
                var status = children[index].Run();
                if (status != TaskStatus.Failure)
                {
                    return status;
                }
            }
            return TaskStatus.Failure;
        }
    }

    public class Inverter : ParentTask
    {
        public override TaskStatus OnUpdate()
        {
            var status = children[0].Run();
            if (status == TaskStatus.Running)
            {
                return status;
            }
            return status == TaskStatus.Success ? TaskStatus.Failure : TaskStatus.Success;
        }
    }

    public class Repeater : ParentTask
    {
        public SharedInt count = 1;
        public SharedBool repeatForever;
        public SharedBool endOnFailure;
        private int executionCount;

        public override void OnStart() => executionCount = 0;

        public override TaskStatus OnUpdate()
        {
            var status = children[0].Run();
            if (status == TaskStatus.Running)
            {
                return status;
            }
            if (status == TaskStatus.Failure && endOnFailure.Value)
            {
                return TaskStatus.Failure;
            }
            executionCount++;
            return repeatForever.Value || executionCount < count.Value ? TaskStatus.Running : TaskStatus.Success;
        }
    }

    public class CompareSharedBool : Conditional
    {
        public SharedBool variable;
        public SharedBool compareTo;

        public override TaskStatus OnUpdate()
        {
            return variable.Value == compareTo.Value ? TaskStatus.Success : TaskStatus.Failure;
        }
    }
}
