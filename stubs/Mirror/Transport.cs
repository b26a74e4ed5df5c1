// Stand-in for Mirror's Transport and Telepathy's TCP transport: the component a manager names; in host mode the local client needs no socket.
using UnityEngine;

namespace Mirror
{
    public abstract class Transport : MonoBehaviour
    {
        public static Transport activeTransport;
    }

    public class TelepathyTransport : Transport { }
}
