using System.Collections;
using UnityEngine;

/// <summary>
/// Runs coroutines for code that is not a MonoBehaviour, on one hidden object kept across scene
/// loads. A task reports through Finished whether it was stopped (manual) or ran to its end.
/// </summary>
public class TaskManager : MonoBehaviour
{
    public class TaskState
    {
        public delegate void FinishedHandler(bool manual);

        public event FinishedHandler Finished;

        IEnumerator coroutine;
        bool running;
        bool paused;
        bool stopped;

        public bool Running
        {
            get { return running; }
        }

        public bool Paused
        {
            get { return paused; }
        }

        public TaskState(IEnumerator c)
        {
            coroutine = c;
        }

        public void Pause()
        {
            paused = true;
        }

        public void Unpause()
        {
            paused = false;
        }

        public void Start()
        {
            running = true;
            singleton.StartCoroutine(CallWrapper());
        }

        /// <summary>
        /// Takes effect when the coroutine next resumes; Finished then reports manual as true.
        /// </summary>
        public void Stop()
        {
            stopped = true;
            running = false;
        }

        IEnumerator CallWrapper()
        {
            IEnumerator e = coroutine;
            while (running)
            {
                if (paused)
                {
                    yield return null;
                }
                else if (e != null && e.MoveNext())
                {
                    yield return e.Current;
                }
                else
                {
                    running = false;
                }
            }
            FinishedHandler handler = Finished;
            if (handler != null)
                handler(stopped);
        }
    }

    static TaskManager singleton;

    public static TaskState CreateTask(IEnumerator coroutine, bool autoStart)
    {
        if (singleton == null)
        {
            GameObject go = new GameObject("TaskManager");
            DontDestroyOnLoad(go);
            singleton = go.AddComponent<TaskManager>();
        }
        TaskState state = new TaskState(coroutine);
        if (autoStart)
        {
            state.Start();
        }
        return state;
    }
}
