/*
 * Declares the driver operations the instrument layer calls: connecting with flags for identity
 * check, reset and simulation, plus reset, self-test, error read-out, closing and read-only
 * identity strings.
 */
namespace Agilent.ModularInstruments.Common.Sfp
{
    /// <summary>
    /// The driver wrapper as CommonInstrument uses it.
    /// </summary>
    public interface IInstr
    {
        void Start();
        bool Initialize(string resourceDescriptor, bool id, bool reset,
                    bool simulation, string[] simModels, string optional);
        void Close();
        void Reset();
        void SelfTest(ref int result, ref string message);
        /// <summary>
        /// The caller allocates the arrays and count comes back set; WindowMain sizes the arrays at
        /// MaxErrors and reads only the first count entries.
        /// </summary>
        void GetErrors(ref int count, ref int[] errorCode, ref string[] errorMessage);

        string Id { get; }
        string DriverRev { get; }
        string HwRev { get; }
        string InstrumentModel { get; }
        string SupportedModels { get; }
        string SerialNumber { get; }
    }
}
