/*
 * Defines whether a status window closes on completion, the start, end and tick states for
 * episodes and seasons, and a progress callback signature.
 */
using System.Windows;

namespace DordeRo.Plumbing {
    public enum StatusWindowAction {
        CloseOnCompletion,
        KeepOpen,
    }

    public enum ProgressTickerStatus {
        StartEpisode,
        EndEpisode,
        TickEpisode,
        StartSeason,
        EndSeason,
        TickSeason
    }

    /// <summary>
    /// Handlers receive the current progress, its maximum, the state that occurred and a name, and
    /// return a bool to the invoker.
    /// </summary>
    public delegate bool ProgressTickerEventDelegate(int progress, int progressMax, ProgressTickerStatus status, string name);
}
