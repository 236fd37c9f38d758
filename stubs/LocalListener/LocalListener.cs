// Shared by the two local server stand-ins (stubs/AnalyticsCollector, stubs/ReplayServer), compiled into each: listens
// on the address on a background thread and hands each request to the handler. A connection dropped mid-request (or
// the listener closed under it) loses that request only.
using System;
using System.Net;
using System.Threading;

internal static class LocalListener
{
    public static HttpListener Start(string address, string threadName, Action<HttpListenerContext> handle)
    {
        var listener = new HttpListener();
        listener.Prefixes.Add(address);
        listener.Start();
        new Thread(() => Listen(listener, handle)) { IsBackground = true, Name = threadName }.Start();
        return listener;
    }

    private static void Listen(HttpListener listener, Action<HttpListenerContext> handle)
    {
        while (listener.IsListening)
        {
            HttpListenerContext context;
            try
            {
                context = listener.GetContext();
            }
            catch (Exception)
            {
                return;
            }
            try
            {
                handle(context);
            }
            catch (Exception)
            {
            }
        }
    }
}
