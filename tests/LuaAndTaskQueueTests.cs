using System;
using System.Collections.Generic;
using System.IO;
using Xunit;

public class LuaAndTaskQueueTests
{
    private static string Log(Action action)
    {
        TextWriter error = Console.Error;
        TextWriter output = Console.Out;
        var log = new StringWriter();
        Console.SetError(log);
        Console.SetOut(log);
        try
        {
            action();
        }
        finally
        {
            Console.SetError(error);
            Console.SetOut(output);
        }
        return log.ToString();
    }

    [Fact]
    public void LuaSceneRunsTheScriptWhoseBoundFunctionReceivesHello()
    {
        string log = Log(() =>
        {
            Run.Start("Lua");
            Run.Seconds(0.2f);
        });
        Assert.Contains("Hello from Lua", log);
        Assert.Contains("Lua received: Hello", log);
        Assert.DoesNotContain("UnityScriptLoader", log);
    }

    [Fact]
    public void MenuLuaItemRunsItsScriptTheSameWay()
    {
        Run.Start("PCFirst", newUser: false);
        Run.Seconds(1f);
        string log = Log(() =>
        {
            SHGUI.Instance.LaunchLuaAppByScriptName("example.lua");
            Run.Seconds(0.2f);
        });
        Assert.Contains("Lua received: Hello", log);
        Assert.DoesNotContain("UnityScriptLoader", log);
    }

    private class Step : TaskQueue.Task
    {
        private readonly string _name;
        private readonly List<string> _started;

        public Step(string name, List<string> started)
        {
            _name = name;
            _started = started;
        }

        public override void Execute()
        {
            _started.Add(_name);
        }

        public void End(bool success)
        {
            OnTaskEnd(success, this);
        }
    }

    [Fact]
    public void TasksRunInOrderEachStartingWhenTheOneBeforeEnds()
    {
        var started = new List<string>();
        var queue = new TaskQueue();
        var a = new Step("a", started);
        var b = new Step("b", started);
        queue.EnqueueTask(a);
        queue.EnqueueTask(b);
        queue.EnqueueTask(new Step("c", started));
        Assert.Equal(new[] { "a" }, started);
        a.End(true);
        Assert.Equal(new[] { "a", "b" }, started);
        b.End(true);
        Assert.Equal(new[] { "a", "b", "c" }, started);
    }

    [Fact]
    public void FailedTaskStillHandsOnAndAnEmptiedQueueStartsANewTaskAtOnce()
    {
        var started = new List<string>();
        var queue = new TaskQueue();
        var a = new Step("a", started);
        var b = new Step("b", started);
        queue.EnqueueTask(a);
        queue.EnqueueTask(b);
        a.End(false);
        Assert.Equal(new[] { "a", "b" }, started);
        b.End(false);
        Assert.Equal(0, queue.Count);
        queue.EnqueueTask(new Step("c", started));
        Assert.Equal(new[] { "a", "b", "c" }, started);
    }
}
