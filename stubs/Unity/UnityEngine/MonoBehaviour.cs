// Stand-in for the Unity engine: the base of game scripts, which receive Unity messages and run coroutines.
using System;
using System.Collections;

namespace UnityEngine
{
    public class MonoBehaviour : Behaviour
    {
        internal bool m_Awoken;
        internal bool m_EnabledCalled;
        internal bool m_Started;

        public MonoBehaviour()
        {
            Cloner.InitializeSerializedFields(this);
        }

        public Coroutine StartCoroutine(IEnumerator routine)
        {
            if (routine == null)
            {
                throw new NullReferenceException("routine is null");
            }
            if (m_Destroyed || m_GameObject == null || !m_GameObject.activeInHierarchy)
            {
                Debug.LogError("Coroutine couldn't be started because the the game object '" + name + "' is inactive!");
                return null;
            }
            return Coroutines.Start(this, routine);
        }

        public void StopCoroutine(Coroutine routine)
        {
            if (routine != null && ReferenceEquals(routine.m_Owner, this))
            {
                Coroutines.Stop(routine);
            }
        }

        public void StopAllCoroutines()
        {
            Coroutines.StopAll(this);
        }

        public static void print(object message)
        {
            Debug.Log(message);
        }

        internal override void OnEnabledChanged()
        {
            if (!m_Awoken || m_Destroyed || m_GameObject == null || !m_GameObject.activeInHierarchy)
            {
                return;
            }
            if (m_Enabled && !m_EnabledCalled)
            {
                m_EnabledCalled = true;
                Messages.Send(this, Message.OnEnable);
            }
            else if (!m_Enabled && m_EnabledCalled)
            {
                m_EnabledCalled = false;
                Messages.Send(this, Message.OnDisable);
            }
        }
    }
}
