// Stand-in for UnityEngine.Animator (Unity engine, not available here): nothing animates; the
// parameters scripts set are kept (value in defaultBool), and the state stays the controller's resting "idle".
using System.Collections.Generic;

namespace UnityEngine
{
    public class Animator : Behaviour
    {
        [SerializeField]
        RuntimeAnimatorController m_Controller;

        readonly List<AnimatorControllerParameter> parameters = new List<AnimatorControllerParameter>();

        public RuntimeAnimatorController runtimeAnimatorController
        {
            get { return m_Controller; }
            set { m_Controller = value; }
        }

        public int parameterCount
        {
            get { return parameters.Count; }
        }

        public AnimatorControllerParameter GetParameter(int index)
        {
            return parameters[index];
        }

        public void SetBool(string name, bool value)
        {
            Set(name).defaultBool = value;
        }

        // With no animation to consume it, a trigger stays set.
        public void SetTrigger(string name)
        {
            Set(name).defaultBool = true;
        }

        AnimatorControllerParameter Set(string name)
        {
            var p = parameters.Find(x => x.name == name);
            if (p == null)
                parameters.Add(p = new AnimatorControllerParameter { name = name });
            return p;
        }

        public AnimatorStateInfo GetCurrentAnimatorStateInfo(int layerIndex)
        {
            return new AnimatorStateInfo("idle");
        }

        public void Rebind()
        {
        }
    }
}
