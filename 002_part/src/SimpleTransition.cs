using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// A named animation made of timed steps. Triggering it shows it and runs the steps one after
/// another; OnComplete is called when the last one ends, or at once when it is skipped.
/// </summary>
public class SimpleTransition : MonoBehaviour
{
    [Serializable]
    public class TransitionStep
    {
        public string Name;
        public float DurationSeconds;
        /// <summary>
        /// Whether the step's length may be replaced, for example by a win's roll-up time.
        /// </summary>
        public bool Swappable;
    }

    public List<TransitionStep> Steps = new List<TransitionStep>();

    public Action OnComplete;

    private Coroutine m_running;

    public bool IsPlaying
    {
        get { return m_running != null; }
    }

    public void Trigger()
    {
        gameObject.SetActive(true);
        m_running = StartCoroutine(Play());
    }

    public void Skip()
    {
        if (m_running != null)
        {
            StopCoroutine(m_running);
            Finish();
        }
    }

    private IEnumerator Play()
    {
        foreach (TransitionStep step in Steps)
        {
            yield return new WaitForSeconds(step.DurationSeconds);
        }
        Finish();
    }

    private void Finish()
    {
        m_running = null;
        gameObject.SetActive(false);
        if (OnComplete != null)
        {
            OnComplete();
        }
    }
}
