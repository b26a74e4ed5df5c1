/*
 * Holds two mutable static short message codes, just below short.MaxValue (32767).
 */
namespace Smooth {
    public class MsgType {
        public static short SmoothSyncFromServerToNonOwners = 32765;
        public static short SmoothSyncFromOwnerToServer = 32766;
    } //closing MsgType CLASS
}
