/*
 * Supplies a state object whose five overridden state-machine hooks all throw
 * NotSupportedException. It can fill state slots for code that only needs the objects to exist,
 * and any attempt to run it as a real state fails at once.
 */
using System;
using CPF;

namespace CPFUnitTests
{
    class DummyState : CPF.StateBase
    {
        public override int doStateEntryActions()
        {
            throw new NotSupportedException();
        }

        public override int doStateActions()
        {
            throw new NotSupportedException();
        }

        public override CPFStates checkEvents()
        {
            throw new NotSupportedException();
        }

        public override int doExitActions(bool timedOut)
        {
            throw new NotSupportedException();
        }

        public override CPFStates doTimeoutAction()
        {
            throw new NotSupportedException();
        }
    }
}
