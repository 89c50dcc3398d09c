namespace Agilent.ModularInstruments.Common.Sfp
{
    /// <summary>
    /// What the command history asks of the instrument it logs for.
    /// </summary>
    public interface IStatus
    {
        bool SimulationMode { get; }
        int MaxHistoryBufferSize { get; }
    }
}
