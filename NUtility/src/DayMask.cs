/*
 * Weekday bit flags from Sunday 1 to Saturday 64; ANY (255) includes all seven.
 */
using System;

namespace NUtility {
    [Flags]
    public enum DayMask {
        ANY = 255,
        SUNDAY = 1,
        MONDAY = 2,
        TUESDAY = 4,
        WEDNESDAY = 8,
        THURSDAY = 16,
        FRIDAY = 32,
        SATURDAY = 64,
    }
}
