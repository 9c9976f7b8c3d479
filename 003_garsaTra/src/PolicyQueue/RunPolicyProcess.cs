/*
 * Wraps an IProcess so that its Start method runs on a BackgroundWorker. Run starts the worker and
 * blocks the caller until it is no longer busy.
 */
using System;
using System.ComponentModel;
using System.Threading;
using garsaTra.Common;

namespace garsaTra.PolicyQueue
{
    public class RunPolicyProcess : IDisposable
    {
        private bool _initialized;
        private readonly IProcess _process;
        private readonly BackgroundWorker _bgWorker;

        public RunPolicyProcess(IProcess process)
        {
            _bgWorker = new BackgroundWorker();
            _bgWorker.DoWork += bgWorker_DoWork;
            this._process = process;
        }

        /// <summary>
        /// Spins with Thread.Sleep(0), yielding the time slice but keeping the thread looping until
        /// IsBusy turns false.
        /// </summary>
        private void Wait()
        {
            while (_bgWorker.IsBusy)
            {
                Thread.Sleep(0);
            }
        }

        private void bgWorker_DoWork(object sender, DoWorkEventArgs e)
        {
            _process.Start();
        }

        public void Run(RunWorkerCompletedEventHandler onSuccess)
        {
            // Handlers are added on every call and never removed.
            if (onSuccess != null)
            {
                this._bgWorker.RunWorkerCompleted += onSuccess;
            }

            // The flag starts the worker at most once per instance. Later calls only attach the
            // handler and wait.
            if (!this._initialized)
            {
                this._initialized = true;
                // With a null process nothing starts, IsBusy stays false, and Wait returns at once
                // without raising onSuccess.
                if (this._process != null)
                {
                    this._bgWorker.RunWorkerAsync();
                }
            }

            Wait();
        }

        public void Dispose()
        {
            _bgWorker.Dispose();
        }
    }
}
