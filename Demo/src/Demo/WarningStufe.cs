/*
 * Warning severity levels as bit flags; each non-zero level has its own bit, so levels combine.
 */
using System;

namespace Demo
{
    /// <summary>
    /// WarningLevel aka WarnStufe
    /// </summary>
    [Flags]
    public enum WarningStufe
    {
        None = 0,
        Wetter = 2,
        MarkantesWetter = 4,
        Unwetter = 8,
        ExtremesUnwetter = 16
    }
}
