/*
 * Numbers pointer sources explicitly as int values, with Mouse at 0 and Touch at 1.
 */
namespace Rewired.Integration.UnityUI {
    public enum PointerEventType : int {
        Mouse   = 0,
        Touch   = 1
    }
}
