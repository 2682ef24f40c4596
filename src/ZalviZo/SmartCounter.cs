using System;
using UnityEngine;

namespace ZalviZo
{
    /// <summary>
    /// A value that counts one step a frame towards its target.
    /// </summary>
    public class SmartCounter
    {
        private int m_target;
        private ActivatorCallback m_onFinished;

        public SmartCounter(int value)
        {
            Value = value;
            m_target = value;
        }

        public int Value { get; private set; }

        public bool IsCounting
        {
            get { return Value != m_target; }
        }

        public void Set(int target, int change, bool instant, ActivatorCallback onFinished, BoardEffects.EffectColor color)
        {
            m_target = target;
            m_onFinished = onFinished;
        }

        public void Step()
        {
            if (IsCounting)
            {
                Value += Math.Sign(m_target - Value);
                if (!IsCounting && m_onFinished != null)
                {
                    m_onFinished();
                }
            }
        }
    }

    public abstract class SmartCounterFetch : MonoBehaviour
    {
        public abstract bool ReadyToFetch();

        public abstract SmartCounter[] GetSmartCounters();
    }

    /// <summary>
    /// Steps the fetched counter each frame and shows it, green while it counts.
    /// </summary>
    public class SmartCounterDisplay : MonoBehaviour
    {
        [SerializeField]
        private SmartCounterFetch m_fetch;

        [SerializeField]
        private tk2dTextMesh m_textMesh;

        private string m_format = "{0}";

        public void SetDisplayFormat(string format)
        {
            m_format = format;
        }

        void Update()
        {
            if (m_fetch.ReadyToFetch())
            {
                SmartCounter counter = m_fetch.GetSmartCounters()[0];
                bool counting = counter.IsCounting;
                counter.Step();
                // Green is the only effect colour.
                m_textMesh.color = counting ? UnityEngine.Color.green : UnityEngine.Color.white;
                m_textMesh.text = string.Format(m_format, counter.Value);
            }
        }
    }
}
