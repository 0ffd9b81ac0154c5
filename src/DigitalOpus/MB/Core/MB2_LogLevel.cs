/*
 * Logging levels ordered from none through error, warn, info, debug, trace.
 */
namespace DigitalOpus.MB.Core{
    public enum MB2_LogLevel {
        none,
        error,
        warn,
        info,
        debug,
        trace
    }
}
