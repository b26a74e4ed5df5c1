using Mirror;

namespace Dravirel.DefinitiveNetwork
{
    /// <summary>
    /// Sent by a client to have the server spawn its hero; ch is the Characters name.
    /// </summary>
    public struct CreateCharacterMessage : NetworkMessage
    {
        public string ch;
    }
}
