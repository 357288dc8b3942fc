/*
 * Stops a second running instance by taking ownership of a named mutex on construction and
 * releasing it on Dispose.
 */
using System;
using System.Windows.Forms;

namespace Real
{
    public class DoubleStartup : IDisposable
    {
        readonly System.Threading.Mutex Mutex;
        public DoubleStartup(string pMutexName, string pErrMsg = "多重起動はできません。")
        {
            Mutex = new System.Threading.Mutex(true, pMutexName, out bool createdNew);
            if (!createdNew)
            {
                if (pErrMsg != "")
                {
                    MessageBox.Show(pErrMsg);
                }
                Mutex.Close();
                // Throws a plain Exception with no message after closing the handle, so
                // construction fails while another holder owns the name.
                throw new Exception();
            }
        }
        public void Dispose()
        {
            // ReleaseMutex has to run on the thread that created this instance, the thread that
            // owns the mutex.
            Mutex.ReleaseMutex();
            Mutex.Close();
        }
    }
}
