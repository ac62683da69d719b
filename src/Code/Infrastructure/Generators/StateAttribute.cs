/*
 * Two class attributes that record, as Type values, the state enum type and the context type of a
 * state or a state machine; StateAttribute also carries a generated flag. Their constructors take
 * the two types in opposite orders, so argument order matters.
 */
using System;

namespace Code.Infrastructure.Generators
{
    [AttributeUsage(AttributeTargets.Class)]
    public class StateAttribute : Attribute
    {
        public StateAttribute(Type states, Type context, bool generated)
        {
            States = states;
            Context = context;
            Generated = generated;
        }

        public Type States { get; }
        public Type Context { get; }
        public bool Generated { get; }
    }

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
