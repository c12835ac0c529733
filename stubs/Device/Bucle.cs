// Stand-in for the phone's main thread: one thread, one queue. Continuations of awaits made on it
// come back to it, as on a phone, and async void work is counted so that the phone knows when the
// app has gone quiet.
using System;
using System.Collections.Concurrent;
using System.Threading;
using System.Threading.Tasks;

namespace Movil
{
    public class Bucle : SynchronizationContext
    {
        readonly BlockingCollection<Action> cola = new BlockingCollection<Action>();
        readonly Thread hilo;
        int operaciones;

        /// <summary>Runs after every queued item; given what it threw, if anything.</summary>
        public Action<Exception> DespuesDeCadaPaso;

        public Bucle()
        {
            hilo = new Thread(Correr) { IsBackground = true, Name = "Principal" };
            hilo.Start();
        }

        public bool EnElHilo => Thread.CurrentThread == hilo;
        public int Pendientes => cola.Count;
        public int Operaciones => Volatile.Read(ref operaciones);

        public override void Post(SendOrPostCallback d, object state) => Encolar(() => d(state));
        public override void Send(SendOrPostCallback d, object state) => Invocar(() => { d(state); return 0; });
        public override SynchronizationContext CreateCopy() => this;
        public override void OperationStarted() => Interlocked.Increment(ref operaciones);
        public override void OperationCompleted() => Interlocked.Decrement(ref operaciones);

        public void Encolar(Action accion)
        {
            // Work that arrives after the phone has stopped is dropped, as on a closed app.
            try { cola.Add(accion); }
            catch (InvalidOperationException) { }
        }

        /// <summary>Runs the function on the loop and waits for its result.</summary>
        public T Invocar<T>(Func<T> funcion)
        {
            if (EnElHilo) return funcion();
            var resultado = new TaskCompletionSource<T>(TaskCreationOptions.RunContinuationsAsynchronously);
            Encolar(() =>
            {
                try { resultado.SetResult(funcion()); }
                catch (Exception e) { resultado.SetException(e); }
            });
            return resultado.Task.GetAwaiter().GetResult();
        }

        public void Parar() => cola.CompleteAdding();

        void Correr()
        {
            SetSynchronizationContext(this);
            foreach (var accion in cola.GetConsumingEnumerable())
            {
                Exception error = null;
                try { accion(); }
                catch (Exception e) { error = e; }
                try { DespuesDeCadaPaso?.Invoke(error); }
                catch (Exception) { }
            }
        }
    }
}
