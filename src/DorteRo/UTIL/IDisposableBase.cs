using System;

namespace DorteRo.UTIL
{
    /// <summary>
    /// Dispose pattern base: Dispose() runs the subclass's Dispose(true) and skips its finalizer;
    /// a subclass finalizer calls Dispose(false) itself.
    /// </summary>
    public abstract class IDisposableBase : IDisposable
    {
        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        protected virtual void Dispose(bool disposing)
        {
        }
    }
}
