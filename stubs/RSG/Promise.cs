// Stand-in for the RSG promise library (not on NuGet): the members the SDK calls. A handler added
// after the promise has settled runs at once; a throw inside a Then handler rejects the promise
// that Then returned, so the Catch after it sees it.
using System;
using System.Collections.Generic;

namespace RSG
{
    public interface IPromise
    {
        IPromise Catch(Action<Exception> onRejected);
    }

    public interface IPromise<T>
    {
        IPromise Then(Action<T> onResolved);
    }

    public class Promise : IPromise
    {
        private readonly List<Action> waiting = new List<Action>();

        private bool settled;

        private Exception rejection;

        public void Resolve()
        {
            Settle(null);
        }

        public void Reject(Exception ex)
        {
            Settle(ex);
        }

        public IPromise Catch(Action<Exception> onRejected)
        {
            return Chain(null, onRejected);
        }

        /// <summary>
        /// Runs the handler that fits once this promise settles. The promise returned is resolved
        /// when that handler returns and rejected with what it throws; with no handler for a
        /// rejection, it is rejected with the same exception.
        /// </summary>
        internal IPromise Chain(Action onResolved, Action<Exception> onRejected)
        {
            Promise result = new Promise();
            Action run = () =>
            {
                if (rejection != null && onRejected == null)
                {
                    result.Reject(rejection);
                    return;
                }
                try
                {
                    if (rejection == null)
                    {
                        onResolved?.Invoke();
                    }
                    else
                    {
                        onRejected(rejection);
                    }
                }
                catch (Exception ex)
                {
                    result.Reject(ex);
                    return;
                }
                result.Resolve();
            };
            if (settled)
            {
                run();
            }
            else
            {
                waiting.Add(run);
            }
            return result;
        }

        private void Settle(Exception ex)
        {
            if (settled)
            {
                throw new InvalidOperationException("The promise is already settled.");
            }
            settled = true;
            rejection = ex;
            foreach (Action run in waiting)
            {
                run();
            }
            waiting.Clear();
        }
    }

    public class Promise<T> : IPromise<T>
    {
        private readonly Promise settlement = new Promise();

        private T value;

        public void Resolve(T resolved)
        {
            value = resolved;
            settlement.Resolve();
        }

        public void Reject(Exception ex)
        {
            settlement.Reject(ex);
        }

        public IPromise Then(Action<T> onResolved)
        {
            return settlement.Chain(() => onResolved(value), null);
        }
    }
}
