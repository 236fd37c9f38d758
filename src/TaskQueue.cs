/*
 * Runs tasks one at a time in arrival order, and the head of the queue is always the running task.
 * Enqueueing into an empty queue executes the task at once. When a task finishes, its OnTaskEnd
 * dequeues it and starts the next task. A task given without its own callback gets OnTaskEnd,
 * which calls DequeueTask. A task that brings its own callback must call DequeueTask itself, or
 * later tasks never run.
 */
using System.Collections.Generic;
using Assets.Scripts;
using Assets.Scripts.Utilities;
using Assets.Scripts.Utilities.Replays;

// NOT THREAD SAFE
public class TaskQueue
{
    private readonly Queue<Task> _taskQueue = new Queue<Task>();

    public void EnqueueTask(Task task)
    {
        if (task.OnTaskEnd == null)
        {
            task.OnTaskEnd = OnTaskEnd;
        }

        _taskQueue.Enqueue(task);

        if (_taskQueue.Count == 1)
        {
            task.Execute();
        }
    }

    public void DequeueTask()
    {
        // Removes the finished head; on an empty queue, Dequeue throws InvalidOperationException.
        Task t = _taskQueue.Dequeue();
        if (_taskQueue.Count > 0
            && _taskQueue.Peek() != null)
        {
            _taskQueue.Peek().Execute();
        }
    }

    public void OnTaskEnd(bool success, Task task)
    {
        DequeueTask();
    }

    public int Count
    {
        get { return _taskQueue.Count; }
    }

    public delegate void OnTaskEndDelegate(bool success, Task task);

    public abstract class Task
    {
        public OnTaskEndDelegate OnTaskEnd;

        protected Task(OnTaskEndDelegate onTaskEnd = null)
        {
            OnTaskEnd = onTaskEnd;
        }

        public abstract void Execute();
    }
}
