/*
 * Reads the current size of a recording through one of two Win32 file-mapping views, each guarded
 * by its own mutex handle. GetLastSize uses the slip view when it is mapped and otherwise the
 * in-progress view, which also refreshes the cached duration and size. Handles start at -1 and
 * view pointers at null, and Close and the timeout path restore those values, so the view pointer
 * is the test for whether anything is open.
 */
using NUtility;

namespace Native
{
    public partial class SharedMemoryHelper
    {
        /// <summary>
        /// These match the Win32 WAIT_FAILED and WAIT_TIMEOUT codes returned by
        /// WaitForSingleObject.
        /// </summary>
        private const uint WaitFailed = 0xFFFFFFFF;
        private const uint WaitTimeout = 258;

        private unsafe void* m_hMap;
        private unsafe void* m_hSlipMutex;
        private unsafe SLIP_CTRL* m_pSlipCtrl;
        private long m_llMaxSlipSize;
        private string fixedDescription;
        private ulong durationMS;
        private ulong lastSize;
        private bool extendedLogging;
        private unsafe void* m_hInprogressMap;
        private unsafe void* m_hInprogressMutex;
        private unsafe INPROGRESS_RECORDING* m_pInprogressCtrl;

        public unsafe SharedMemoryHelper()
        {
            // -1 is the Win32 invalid-handle value, used here as the "not open" marker for every
            // handle.
            m_hMap = (void*)(-1);
            m_hSlipMutex = (void*)(-1);
            m_pSlipCtrl = null;
            m_llMaxSlipSize = 0L;
            m_hInprogressMap = (void*)(-1);
            m_hInprogressMutex = (void*)(-1);
            m_pInprogressCtrl = null;
            fixedDescription = null;
            extendedLogging = false;
            // The setting is read once here, so a later change applies only to new instances.
            if (SettingsHelper.GetInstance().GetSetting("/Settings/General/ExtendedLogging", false))
            {
                extendedLogging = true;
            }
            durationMS = 0;
        }

        public bool Open(string file)
        {
            return Open(file, false);
        }

        public unsafe void Close()
        {
            // Each view is unmapped before its map and mutex handles are closed, and the fields
            // are reset so that a second Close does nothing.
            if (m_pSlipCtrl != null)
            {
                Module1.UnmapViewOfFile(m_pSlipCtrl);
                Module1.CloseHandle(m_hMap);
                Module1.CloseHandle(m_hSlipMutex);
                m_pSlipCtrl = null;
                m_hMap = (void*)(-1);
                m_hSlipMutex = (void*)(-1);
            }
            if (m_pInprogressCtrl != null)
            {
                Module1.UnmapViewOfFile(m_pInprogressCtrl);
                Module1.CloseHandle(m_hInprogressMap);
                Module1.CloseHandle(m_hInprogressMutex);
                m_pInprogressCtrl = null;
                m_hInprogressMap = (void*)(-1);
                m_hInprogressMutex = (void*)(-1);
            }
        }

        public unsafe ulong GetLastSize()
        {
            ulong size = 0;
            if (m_pSlipCtrl != null)
            {
                // Waits up to 10 seconds for the mutex, then reads a 64-bit size at a fixed byte
                // offset in the slip control block.
                Module1.WaitForSingleObject(m_hSlipMutex, 10000);
                size = (ulong)*(long*)((byte*)m_pSlipCtrl + 4122656);
                Module1.ReleaseMutex(m_hSlipMutex);
            }
            else if (m_pInprogressCtrl != null)
            {
                // A 200 ms wait; both success and timeout fall through to the read below, and only
                // a failed wait skips it.
                uint waitResult = Module1.WaitForSingleObject(m_hInprogressMutex, 200);
                if (waitResult != WaitFailed)
                {
                    long* recording = (long*)m_pInprogressCtrl;
                    // The block starts with three 64-bit values: duration is the second minus the
                    // first, and the third is the size. For example, 5000 and 65000 give a
                    // durationMS of 60000.
                    durationMS = (ulong)(recording[1] - recording[0]);
                    size = (ulong)recording[2];
                    lastSize = size;
                    Module1.ReleaseMutex(m_hInprogressMutex);
                }
                // On timeout, a nonzero int at offset 24, just past the three longs, tears the
                // view down. Both view pointers are then null, so later calls return 0 while
                // durationMS keeps its last value.
                if (waitResult == WaitTimeout)
                {
                    if (*(int*)((byte*)m_pInprogressCtrl + 24) != 0)
                    {
                        Logger.Debug("InProgress buffer no longer available. Freezing known duration. (1)");
                        Module1.UnmapViewOfFile(m_pInprogressCtrl);
                        Module1.CloseHandle(m_hInprogressMap);
                        m_pInprogressCtrl = null;
                        m_hInprogressMap = (void*)(-1);
                        Module1.ReleaseMutex(m_hInprogressMutex);
                        Module1.CloseHandle(m_hInprogressMutex);
                        m_hInprogressMutex = (void*)(-1);
                    }
                    else
                    {
                        Logger.Debug("InProgress buffer no longer available. Freezing known duration. (2)");
                    }
                }
            }
            return size;
        }
    }
}
