// Stands in for the phone's main thread (Android's Looper and MessageQueue): work posted to it runs
// in order on the thread that pumps it, awaited continuations come back to it, and delayed work
// waits on a clock that runs with real time and skips ahead when nothing else is left to do.
// The device pumps it after each command until the app is idle.
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Threading;

namespace Device
{
    public sealed class MainThread : SynchronizationContext
    {
        const int GraceMs = 30;
        static readonly Stopwatch clock = Stopwatch.StartNew();
        static int http;
        static long lastHttp;
        readonly object gate = new object();
        readonly Queue<Action> queue = new Queue<Action>();
        readonly List<(long Due, long Seq, Action Action)> delayed = new List<(long, long, Action)>();
        readonly long started = clock.ElapsedMilliseconds;
        long skipped, seq, lastWork;
        int operations, background, waiting;
        Thread thread;

        // HTTP requests under way in the process, from the HTTP stack's own diagnostic events.
        static MainThread()
        {
            DiagnosticListener.AllListeners.Subscribe(new Watcher(l =>
            {
                if (l.Name == "HttpHandlerDiagnosticListener") l.Subscribe(new Watcher(e =>
                {
                    if (e.Key.EndsWith("HttpRequestOut.Start")) Interlocked.Increment(ref http);
                    else if (e.Key.EndsWith("HttpRequestOut.Stop")) { Interlocked.Exchange(ref lastHttp, clock.ElapsedMilliseconds); Interlocked.Decrement(ref http); }
                }), name => true);
            }));
        }

        sealed class Watcher : IObserver<DiagnosticListener>, IObserver<KeyValuePair<string, object>>
        {
            readonly Action<DiagnosticListener> onListener;
            readonly Action<KeyValuePair<string, object>> onEvent;
            public Watcher(Action<DiagnosticListener> onListener) { this.onListener = onListener; }
            public Watcher(Action<KeyValuePair<string, object>> onEvent) { this.onEvent = onEvent; }
            public void OnNext(DiagnosticListener value) { onListener(value); }
            public void OnNext(KeyValuePair<string, object> value) { onEvent(value); }
            public void OnCompleted() { }
            public void OnError(Exception error) { }
        }

        // Uncaught exceptions of the app's code: on a phone each would close the app.
        public List<Exception> Crashes { get; } = new List<Exception>();

        // How long async work under way (an awaited Task.Delay) is waited for while nothing runs
        // and no request is out; the app's pollers wait longer than this between rounds.
        public int SettleMs { get; set; } = 3500;

        // No command pumps longer than this.
        public int MaxMs { get; set; } = 10000;

        public long Now { get { return clock.ElapsedMilliseconds - started + Interlocked.Read(ref skipped); } }
        public bool IsCurrent { get { return thread == Thread.CurrentThread; } }

        public override SynchronizationContext CreateCopy() { return this; }
        public override void Post(SendOrPostCallback d, object state) { Post(() => d(state)); }

        public void Post(Action action)
        {
            lock (gate) { queue.Enqueue(action); Monitor.PulseAll(gate); }
        }

        public void PostDelayed(Action action, long delayMillis)
        {
            lock (gate) { delayed.Add((Now + Math.Max(0, delayMillis), seq++, action)); Monitor.PulseAll(gate); }
        }

        // async void methods begun here count as work under way until they end.
        public override void OperationStarted() { Interlocked.Increment(ref operations); }
        public override void OperationCompleted() { Interlocked.Decrement(ref operations); Pulse(); }

        // Work a phone runs on another thread (intent services, push delivery); the pump waits for it.
        public void RunInBackground(Action action)
        {
            Interlocked.Increment(ref background);
            ThreadPool.QueueUserWorkItem(_ =>
            {
                try { action(); }
                catch (Exception e) { Crash(e); }
                finally { Interlocked.Exchange(ref lastWork, clock.ElapsedMilliseconds); Interlocked.Decrement(ref background); Pulse(); }
            });
        }

        // While the app awaits a person (the scanner), that wait is not work under way.
        public void WaitingForPerson(bool on) { Interlocked.Add(ref waiting, on ? 1 : -1); Pulse(); }

        public void Crash(Exception e)
        {
            lock (Crashes) Crashes.Add(e);
            Console.Error.WriteLine("crash: " + e);
        }

        void Pulse() { lock (gate) Monitor.PulseAll(gate); }

        // Runs first, then everything posted, until nothing is left: no request out, no
        // background work, no async work that moved within SettleMs; delayed work due within a
        // minute is run by jumping the clock. At least minMs of real time passes.
        public void Pump(Action first = null, int minMs = 0)
        {
            SynchronizationContext previous = Current;
            Thread previousThread = thread;
            SetSynchronizationContext(this);
            thread = Thread.CurrentThread;
            try
            {
                long start = clock.ElapsedMilliseconds, horizon = Now + 60000;
                lastWork = start;
                if (first != null) Execute(first);
                while (clock.ElapsedMilliseconds - start < Math.Max(MaxMs, minMs))
                {
                    Action next = Take();
                    if (next != null)
                    {
                        Execute(next);
                        continue;
                    }
                    if (clock.ElapsedMilliseconds - start >= minMs && !Busy())
                    {
                        if (SkipToDelayed(horizon)) continue;
                        if (!Wait(GraceMs)) return;
                        continue;
                    }
                    long timeout = 50;
                    lock (gate) if (delayed.Count > 0) timeout = Math.Min(timeout, NextDue() - Now);
                    Wait((int)Math.Max(1, timeout));
                }
            }
            finally
            {
                thread = previousThread;
                SetSynchronizationContext(previous);
            }
        }

        bool Busy()
        {
            long quiet = clock.ElapsedMilliseconds - Math.Max(Interlocked.Read(ref lastWork), Interlocked.Read(ref lastHttp));
            return Volatile.Read(ref http) > 0 || Volatile.Read(ref background) > 0
                || (Volatile.Read(ref operations) > Volatile.Read(ref waiting) && quiet < SettleMs);
        }

        void Execute(Action action)
        {
            try { action(); }
            catch (Exception e) { Crash(e); }
            Interlocked.Exchange(ref lastWork, clock.ElapsedMilliseconds);
        }

        long NextDue()
        {
            long due = long.MaxValue;
            foreach (var d in delayed) due = Math.Min(due, d.Due);
            return due;
        }

        Action Take()
        {
            lock (gate)
            {
                if (queue.Count > 0) return queue.Dequeue();
                int best = -1;
                long now = Now;
                for (int i = 0; i < delayed.Count; i++)
                    if (delayed[i].Due <= now && (best < 0 || delayed[i].Due < delayed[best].Due || (delayed[i].Due == delayed[best].Due && delayed[i].Seq < delayed[best].Seq)))
                        best = i;
                if (best < 0) return null;
                Action a = delayed[best].Action;
                delayed.RemoveAt(best);
                return a;
            }
        }

        // Nothing else to do: the clock jumps to the next delayed work, within the horizon.
        bool SkipToDelayed(long horizon)
        {
            lock (gate)
            {
                if (delayed.Count == 0) return false;
                long due = NextDue();
                if (due > horizon) return false;
                long now = Now;
                if (due > now) Interlocked.Add(ref skipped, due - now);
                return true;
            }
        }

        // True when work arrived or async work began meanwhile.
        bool Wait(int ms)
        {
            lock (gate)
            {
                if (queue.Count == 0) Monitor.Wait(gate, ms);
                return queue.Count > 0 || Busy();
            }
        }
    }
}
