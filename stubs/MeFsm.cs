// Stand-in for the MeEngine finite-state machine library, which no registry serves: a state is a
// component on the machine's object, so the engine runs the state's own Update.
using UnityEngine;

namespace MeEngine.FsmManagement {
    public class MeFsm : MonoBehaviour {
        MeFsmState current;

        /// <summary>Exits and removes the current state, then adds T on this object and enters it.</summary>
        public void SwapState<T>() where T : MeFsmState {
            if (current != null) {
                current.ExitState();
                Destroy(current);
            }
            current = gameObject.AddComponent<T>();
            current.Fsm = this;
            current.EnterState();
        }

        public bool IsCurrentState<T>() { return current is T; }
    }

    public abstract class MeFsmState : MonoBehaviour {
        internal MeFsm Fsm;
        protected internal virtual void EnterState() { }
        protected internal virtual void ExitState() { }
    }

    public abstract class MeFsmState<TFsm> : MeFsmState where TFsm : MeFsm {
        public TFsm ParentFsm { get { return (TFsm)Fsm; } }
    }
}
