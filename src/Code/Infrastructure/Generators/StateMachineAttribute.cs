using System;

namespace Code.Infrastructure.Generators
{
    [AttributeUsage(AttributeTargets.Class)]
    public class StateMachineAttribute : Attribute
    {
        public StateMachineAttribute(Type context, Type states)
        {
            Context = context;
            States = states;
        }

        public Type Context { get; }
        public Type States { get; }
    }
}
