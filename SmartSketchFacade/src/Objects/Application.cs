using System;
using System.Diagnostics;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using NLog;

namespace SmartSketchFacade.Objects
{
    /// <summary>
    /// Инкапсулирует объект приложения SmartSketch (<see cref="Application" />) — корневой объект API САПР.
    /// </summary>
    public class Application : IDisposable
    {
        private static readonly Logger Logger = LogManager.GetCurrentClassLogger();
        /// <summary>
        /// This is null when the ProgID is not registered, and then every creation attempt fails.
        /// </summary>
        private static readonly Type SmartSketchType = Type.GetTypeFromProgID("SmartSketch.Application");
        private bool _disposed;
        /// <summary>
        /// Static, so every instance wraps the same COM application; disposing or finalizing the
        /// last live instance quits it.
        /// </summary>
        private static dynamic _app;
        private static int _instances;
        /// <summary>
        /// The "draft" processes that this class started, the only ones Quit kills.
        /// </summary>
        private static readonly List<int> StartedDraftIds = new List<int>();

        #region Реализация захвата и освобождения неуправляемых ресурсов

        /// <summary>
        /// Освобождает управляемые ресурсы этого экземпляра класса.
        /// </summary>
        /// <remarks>
        /// Этот метод вызывает виртуальный метод <see cref="Dispose(bool)"/>, передавая 
        /// значение true.
        /// 
        /// Не пытайтесь переопределить этот метод (<see cref="Dispose()"/>).
        /// Вместо этого переопределяйте метод <see cref="Dispose(bool)"/>.
        /// </remarks>
        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        /// <summary>
        /// Освобождает управляемые и (необязательно) неуправляемые ресурсы, используемые объектом. 
        /// </summary>
        /// <param name="disposing">
        /// Значение true освобождает как управляемые, так и неуправляемые ресурсы; значение
        /// false освобождает только неуправляемые ресурсы.
        /// </param>
        protected virtual void Dispose(bool disposing)
        {
            if (_disposed)
                return;

            if (disposing)
                FreeManagedOnDispose();

            FreeUnmanagedOnDispose();

            _disposed = true;
        }

        /// <summary>
        /// Finalizer (~ClassName() in C++) and destructor (Dispose method) to prevent memory leaks
        /// when freeing comObject
        /// </summary>
        ~Application()
        {
            Dispose(false);
        }

        /// <summary>
        /// Освобождение управляемых ресурсов при вызове метода Dispose, а также при вызове финализатора
        /// </summary>
        private void FreeManagedOnDispose()
        {
        }

        /// <summary>
        /// Освобождение неуправляемых COM ресурсов при вызове метода Dispose, а также при вызове финализатора
        /// </summary>
        private void FreeUnmanagedOnDispose()
        {
            if (Interlocked.Decrement(ref _instances) > 0)
                return;
            try
            {
                // Errors are swallowed because this also runs on the finalizer thread, which must
                // not throw.
                _app?.Quit();
            }
            catch
            {
                // ignored
            }
            finally
            {
                // Clearing the shared field lets the next constructor create a fresh instance.
                _app = null;
            }
        }
        #endregion

        /// <summary>
        /// Creates instance <see cref="Application"/>
        /// </summary>
        public Application()
        {
            Interlocked.Increment(ref _instances);
            Thread.Sleep(3000);

            // An existing application is reused, but only after the 3-second wait above.
            if (_app != null)
                return;
            var runningDraftIds = Process.GetProcessesByName("draft").Select(x => x.Id).ToList();
            try
            {
                Logger.Trace("Try CreateInstance of 'SmartSketch.Application'");
                _app = Activator.CreateInstance(SmartSketchType);
                Logger.Trace("Success instance creation");
            }
            catch
            {
                try
                {
                    Logger.Trace("First attempt failed. Try to kill freezed SmartSketch process");
                    // Kills only the first "draft" process. The catch also absorbs the index error
                    // when no such process exists.
                    try { Process.GetProcessesByName("draft")[0].Kill(); } catch { }

                    Logger.Trace("Wait 5 sec and second try");
                    Thread.Sleep(5000);
                    _app = Activator.CreateInstance(SmartSketchType);
                    Logger.Trace("Success instance creation");
                }
                catch
                {
                    Logger.Trace("Second attempt failed. Wait 5 sec and last third try");
                    Thread.Sleep(5000);
                    // This third attempt is not caught, so a failure here propagates out of the
                    // constructor.
                    _app = Activator.CreateInstance(SmartSketchType);
                    Logger.Trace("Success instance creation");
                }
            }
            StartedDraftIds.AddRange(Process.GetProcessesByName("draft").Select(x => x.Id).Except(runningDraftIds));
            Logger.Trace("Sleep 3 sec for SmartSketch internal initialization");
            Thread.Sleep(3000); // позволяем SmartSketch корректно себя инициализировать
        }

        /// <summary>
        /// COM-объект API <see cref="Application"/>.
        /// </summary>
        private dynamic ApplicationCom => _app;

        /// <summary>
        /// Gets / Sets результат видимости <see cref="Application"/> как окна Windows.
        /// </summary>
        public bool Visible
        {
            get => ApplicationCom.Visible;
            set => ApplicationCom.Visible = value;
        }

        /// <summary>
        /// Gets / Sets результат обновления экрана.
        /// </summary>
        public bool ScreenUpdating
        {
            get => ApplicationCom.ScreenUpdating;
            set => ApplicationCom.ScreenUpdating = value;
        }

        /// <summary>
        /// Коллекция документов.
        /// </summary>
        public Documents Documents => new Documents(ApplicationCom.Documents);

        /// <summary>
        /// Закрывает приложение.
        /// </summary>
        public static void Quit()
        {
            try
            {
                // If Quit throws, _app is still cleared, but the exception propagates and the
                // process kill below is skipped.
                _app?.Quit();
            }
            finally
            {
                _app = null;
            }
            try
            {
                // Kills the "draft" processes this class started, leaving the user's own sessions.
                foreach (var proc in Process.GetProcessesByName("draft"))
                    if (StartedDraftIds.Remove(proc.Id))
                        proc.Kill();
            }
            catch
            {
                // ignored
            }
        }

        /// <summary>
        /// Закрывает все документы.
        /// </summary>
        public void CloseAllDocs(bool saveChanges = false)
        {
            // Counting down from Count to 1 keeps the lower indices valid if closing removes a
            // document from the collection. Count is read only once, before the loop.
            for (int i = ApplicationCom.Documents.Count; i > 0; i--)
            {
                try
                {
                    dynamic document = ApplicationCom.Documents[i];
                    // A failure on one document is swallowed so the remaining documents are still
                    // closed.
                    document?.Close(saveChanges);
                }
                catch
                {
                    // ignored
                }
            }
        }
    }
}
