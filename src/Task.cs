/*
 * Wraps a TaskManager task state around a coroutine. Start, stop, pause and status queries are
 * forwarded to it, and its Finished event is raised again with the manual flag.
 */
using System.Collections;

public class Task
{
    public delegate void FinishedHandler(bool manual);

    private TaskManager.TaskState task;

    public bool Running
    {
        get { return task.Running; }
    }

    public bool Paused
    {
        get { return task.Paused; }
    }

    public event FinishedHandler Finished;

    public Task(IEnumerator c, bool autoStart = true)
    {
        task = TaskManager.CreateTask(c, false);
        task.Finished += TaskFinished;

        // autoStart is applied here through Start, after Finished is hooked up.
        if (autoStart)
            Start();
    }

    public void Start()
    {
        task.Start();
    }

    public void Stop()
    {
        task.Stop();
    }

    public void Pause()
    {
        task.Pause();
    }

    public void Unpause()
    {
        task.Unpause();
    }

    private void TaskFinished(bool manual)
    {
        // Copying the event to a local before the null check means the handler that is called is
        // the one that was checked.
        FinishedHandler handler = Finished;
        if (handler != null)
            handler(manual);
    }
}
