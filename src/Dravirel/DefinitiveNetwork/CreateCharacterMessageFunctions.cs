/*
 * Mirror reader and writer extensions for CreateCharacterMessage. The only payload is the
 * character name string ch, which is written and read back as a single field in the same order.
 */
using Mirror;
using Dravirel.DefinitiveNetwork;
using UnityEngine;

namespace Dravirel.DefinitiveNetwork
{
    public static class CreateCharacterMessageFunctions
    {
        public static void Serialize(this NetworkWriter writer, CreateCharacterMessage value)
        {
            writer.WriteString(value.ch);
        }

        public static CreateCharacterMessage Deserialize(this NetworkReader reader)
        {
            return new CreateCharacterMessage
            {
                ch = reader.ReadString()
            };
        }
    }
}
