/*
 * Validation levels none, quick and robust, in increasing order of thoroughness.
 */
namespace DigitalOpus.MB.Core{
    public enum MB2_ValidationLevel
    {
        none,
        quick,
        robust,
    }
}
