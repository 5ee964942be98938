/*
 * Serializes all use of the Guardant API behind one lock. ReadFromKey starts the API once on first
 * use, finds a dongle and reads the license areas from its memory. GrdCleanup releases the API, so
 * a later ReadFromKey starts it again. The started flag, guarded by sync, records that Startup
 * succeeded and has not yet been undone.
 */
using System.Threading;
using Guardant;

namespace ObvaTo.Guardant
{
    /// <summary>
    /// Работа с ключом защиты Guardant
    /// </summary>
    public static class VspGuardantSign
    {
        //Размещение данных лицензии в памяти ключа
        private const int Sp3DataAddress = 0x00, Sp3DataLength = 20; //sizeof(T_GALLEZA_LC_DATA)
        private const int Sp4HeaderAddress = 0x20, Sp4HeaderLength = 4;
        private const int Sp4Data1Address = 0x24, Sp4Data1Length = 128;
        private const int Sp4Data2Address = 0xA4, Sp4Data2Length = 4;

        private static readonly object sync = new object();
        /// <summary>
        /// Set only after a successful Startup and cleared by GrdCleanup. A failed Startup leaves
        /// it false, so the next call tries again.
        /// </summary>
        private static bool started;

        /// <summary>
        /// Поиск ключа и чтение из него данных лицензии (СП4 и СП3)
        /// </summary>
        internal static ReadFromKeyResult ReadFromKey(CancellationToken cancellationToken)
        {
            lock (sync)
            {
                // Checked after taking the lock, so a caller that waited for another read gives up
                // before touching the key.
                cancellationToken.ThrowIfCancellationRequested();
                if (!started)
                {
                    var startError = GrdApi.Startup();
                    if (startError != GrdE.OK)
                        return new ReadFromKeyResult(startError);
                    started = true;
                }

                // On failure the result carries only the error code, and none of the flags below
                // are set.
                var error = GrdApi.Find(0, 0, out var findInfo);
                if (error != GrdE.OK)
                    return new ReadFromKeyResult(error);

                // The Sp4 level needs both the header and the first data block. The second block
                // is optional and is dropped on its own if its read fails. Sp3 is read
                // independently, so a key may report either level, both levels or neither.
                var sp4Ok = GrdApi.Read(findInfo.dwID, Sp4HeaderAddress, Sp4HeaderLength, out var sp4Header) == GrdE.OK;
                byte[] sp4Data1 = null, sp4Data2 = null;
                sp4Ok = sp4Ok && GrdApi.Read(findInfo.dwID, Sp4Data1Address, Sp4Data1Length, out sp4Data1) == GrdE.OK;
                if (sp4Ok && GrdApi.Read(findInfo.dwID, Sp4Data2Address, Sp4Data2Length, out sp4Data2) != GrdE.OK)
                    sp4Data2 = null;
                var sp3Ok = GrdApi.Read(findInfo.dwID, Sp3DataAddress, Sp3DataLength, out var sp3Data) == GrdE.OK;

                // ExistAnyDongle is true whenever a key was found, even if no area could be read.
                return new ReadFromKeyResult(findInfo, sp4Ok ? sp4Header : null, sp4Ok ? sp4Data1 : null, sp4Data2, sp3Ok ? sp3Data : null)
                {
                    ExistAnyDongle = true,
                    ExistSp3Level = sp3Ok ? 3 : 0,
                    ExistSp4Level = sp4Ok ? 4 : 0,
                };
            }
        }

        /// <summary>
        /// Освобождение ресурсов ключа при завершении приложения
        /// </summary>
        public static void GrdCleanup()
        {
            lock (sync)
            {
                if (started)
                    GrdApi.Cleanup();
                started = false;
            }
        }
    }
}
