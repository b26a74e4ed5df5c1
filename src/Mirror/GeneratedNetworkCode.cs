/*
 * Converts network messages and game data types to and from a Mirror byte stream, with one write
 * method and one matching read method for each type. Fields are encoded by position only, with no
 * names or tags, so each read method must consume values in exactly the order its write method
 * produced them. Compound types call the primitive writers and readers and each other: the scene
 * message uses the scene operation pair, and the item type uses the rarity pair. At startup
 * InitReadWriters stores these methods, together with Mirror's built-in primitive and Unity type
 * serializers, in the static Writer<T>.write and Reader<T>.read delegates. Other code looks up a
 * serializer by type through those delegates.
 */
using System;
using System.Runtime.CompilerServices;
using UnityEngine;

namespace Mirror
{
    /// <summary>
    /// A static class, so every method can be an extension on NetworkWriter or NetworkReader. A
    /// call such as writer._WriteSceneOperation_None(x) is the same as the static call with the
    /// writer as first argument, and both forms appear in this class.
    /// </summary>
    public static class GeneratedNetworkCode
    {
        // Generate serialization for Mirror.ReadyMessage
        public static Mirror.ReadyMessage _ReadReadyMessage_None(this Mirror.NetworkReader reader)
        {
            // A message with no fields reads nothing from the stream and returns a new instance
            // with default values. Because the matching writer is empty, the payload of this type
            // adds no bytes.
            return new Mirror.ReadyMessage
            {
            };
        }
        /// <summary>
        /// Writes nothing, to match the reader above, which consumes nothing. A field added to this
        /// message needs a write here and a read at the same position in the reader, or every later
        /// value in the stream shifts.
        /// </summary>
        public static void _WriteReadyMessage_None(this Mirror.NetworkWriter writer, Mirror.ReadyMessage value)
        {
        }
        // Generate serialization for Mirror.NotReadyMessage
        public static Mirror.NotReadyMessage _ReadNotReadyMessage_None(this Mirror.NetworkReader reader)
        {
            // Same shape as the ready message: no bytes are consumed and a fresh default instance
            // is returned.
            return new Mirror.NotReadyMessage
            {
            };
        }
        /// <summary>
        /// Empty like its reader. The two must change together, or the reader falls out of step
        /// with the stream.
        /// </summary>
        public static void _WriteNotReadyMessage_None(this Mirror.NetworkWriter writer, Mirror.NotReadyMessage value)
        {
        }
        // Generate serialization for Mirror.AddPlayerMessage
        public static Mirror.AddPlayerMessage _ReadAddPlayerMessage_None(this Mirror.NetworkReader reader)
        {
            // Reads nothing and returns a default instance. Any data added to this message needs a
            // matching write and read added together.
            return new Mirror.AddPlayerMessage
            {
            };
        }
        public static void _WriteAddPlayerMessage_None(this Mirror.NetworkWriter writer, Mirror.AddPlayerMessage value)
        {
        }
        // Generate serialization for Mirror.SceneMessage
        public static Mirror.SceneMessage _ReadSceneMessage_None(this Mirror.NetworkReader reader)
        {
            // Object initializers assign in textual order, so the string, the operation byte and
            // the flag are read in the order the writer emitted them. Reordering these lines would
            // misread every field after the first one moved.
            return new Mirror.SceneMessage
            {
                sceneName = reader.ReadString(),
                sceneOperation = Mirror.GeneratedNetworkCode._ReadSceneOperation_None(reader),
                customHandling = reader.ReadBool()
            };
        }
        public static void _WriteSceneMessage_None(this Mirror.NetworkWriter writer, Mirror.SceneMessage value)
        {
            // Layout is the scene name string, then the operation, then the custom handling flag.
            // The reader above expects exactly this order.
            writer.WriteString(value.sceneName);
            // Extension-call form of the operation writer below, which puts the enum on the wire
            // as a single byte.
            writer._WriteSceneOperation_None(value.sceneOperation);
            writer.WriteBool(value.customHandling);
        }
        // Generate serialization for Mirror.SceneOperation
        public static Mirror.SceneOperation _ReadSceneOperation_None(this Mirror.NetworkReader reader)
        {
            // The byte is cast straight to the enum with no range check. A byte that matches no
            // named member still produces an enum value holding that number.
            return (Mirror.SceneOperation)reader.ReadByte();
        }
        public static void _WriteSceneOperation_None(this Mirror.NetworkWriter writer, Mirror.SceneOperation value)
        {
            // The scene operation goes out as one byte, while the game enums further down go out
            // as full ints. The reader above must use the same one-byte width.
            writer.WriteByte((byte)value);
        }
        // Generate serialization for Mirror.CommandMessage
        public static Mirror.CommandMessage _ReadCommandMessage_None(this Mirror.NetworkReader reader)
        {
            // Layout is a uint net id, an int component index, an int function hash, then the
            // payload as a size-prefixed byte segment. The size prefix tells the reader how many
            // bytes belong to the payload.
            return new Mirror.CommandMessage
            {
                netId = reader.ReadUInt(),
                componentIndex = reader.ReadInt(),
                functionHash = reader.ReadInt(),
                payload = reader.ReadBytesAndSizeSegment()
            };
        }
        public static void _WriteCommandMessage_None(this Mirror.NetworkWriter writer, Mirror.CommandMessage value)
        {
            // Same field order as the reader above. Because component index and function hash are
            // both ints, swapping their writes would not fail, but it would exchange the two
            // values on the receiving side.
            writer.WriteUInt(value.netId);
            writer.WriteInt(value.componentIndex);
            writer.WriteInt(value.functionHash);
            // The segment writer puts the length first, so the payload can sit anywhere in a
            // message.
            writer.WriteBytesAndSizeSegment(value.payload);
        }
        // Generate serialization for Mirror.RpcMessage
        public static Mirror.RpcMessage _ReadRpcMessage_None(this Mirror.NetworkReader reader)
        {
            // Identical four-field layout to the command message, so nothing in these bytes alone
            // tells the two message types apart.
            return new Mirror.RpcMessage
            {
                netId = reader.ReadUInt(),
                componentIndex = reader.ReadInt(),
                functionHash = reader.ReadInt(),
                payload = reader.ReadBytesAndSizeSegment()
            };
        }
        public static void _WriteRpcMessage_None(this Mirror.NetworkWriter writer, Mirror.RpcMessage value)
        {
            // Mirrors the reader: uint, int, int, then the size-prefixed payload.
            writer.WriteUInt(value.netId);
            writer.WriteInt(value.componentIndex);
            writer.WriteInt(value.functionHash);
            writer.WriteBytesAndSizeSegment(value.payload);
        }
        // Generate serialization for Mirror.SpawnMessage
        public static Mirror.SpawnMessage _ReadSpawnMessage_None(this Mirror.NetworkReader reader)
        {
            // Nine fields in fixed order: net id, the two ownership flags, the scene id as a
            // ulong, the asset Guid, position, rotation, scale and finally the payload segment.
            return new Mirror.SpawnMessage
            {
                netId = reader.ReadUInt(),
                isLocalPlayer = reader.ReadBool(),
                isOwner = reader.ReadBool(),
                sceneId = reader.ReadULong(),
                assetId = reader.ReadGuid(),
                position = reader.ReadVector3(),
                rotation = reader.ReadQuaternion(),
                scale = reader.ReadVector3(),
                payload = reader.ReadBytesAndSizeSegment()
            };
        }
        public static void _WriteSpawnMessage_None(this Mirror.NetworkWriter writer, Mirror.SpawnMessage value)
        {
            // Keep this order identical to the reader above. Inserting a field in the middle
            // shifts every later value; for example, rotation would then be read from the bytes
            // meant for an earlier field.
            writer.WriteUInt(value.netId);
            writer.WriteBool(value.isLocalPlayer);
            writer.WriteBool(value.isOwner);
            writer.WriteULong(value.sceneId);
            writer.WriteGuid(value.assetId);
            writer.WriteVector3(value.position);
            writer.WriteQuaternion(value.rotation);
            writer.WriteVector3(value.scale);
            // Last, because the payload carries its own length while every earlier field has a
            // fixed encoding.
            writer.WriteBytesAndSizeSegment(value.payload);
        }
        // Generate serialization for Mirror.ObjectSpawnStartedMessage
        public static Mirror.ObjectSpawnStartedMessage _ReadObjectSpawnStartedMessage_None(this Mirror.NetworkReader reader)
        {
            // No fields. The reader and writer for this message both touch zero bytes.
            return new Mirror.ObjectSpawnStartedMessage
            {
            };
        }
        /// <summary>
        /// Empty to match the reader above.
        /// </summary>
        public static void _WriteObjectSpawnStartedMessage_None(this Mirror.NetworkWriter writer, Mirror.ObjectSpawnStartedMessage value)
        {
        }
        // Generate serialization for Mirror.ObjectSpawnFinishedMessage
        public static Mirror.ObjectSpawnFinishedMessage _ReadObjectSpawnFinishedMessage_None(this Mirror.NetworkReader reader)
        {
            // No fields, like the spawn-started message: nothing is read, and a default instance
            // comes back.
            return new Mirror.ObjectSpawnFinishedMessage
            {
            };
        }
        /// <summary>
        /// Empty writer paired with the empty reader above.
        /// </summary>
        public static void _WriteObjectSpawnFinishedMessage_None(this Mirror.NetworkWriter writer, Mirror.ObjectSpawnFinishedMessage value)
        {
        }
        // Generate serialization for Mirror.ObjectDestroyMessage
        public static Mirror.ObjectDestroyMessage _ReadObjectDestroyMessage_None(this Mirror.NetworkReader reader)
        {
            // A single uint field. The hide message below has the same layout.
            return new Mirror.ObjectDestroyMessage
            {
                netId = reader.ReadUInt()
            };
        }
        public static void _WriteObjectDestroyMessage_None(this Mirror.NetworkWriter writer, Mirror.ObjectDestroyMessage value)
        {
            // Only the net id goes on the wire.
            writer.WriteUInt(value.netId);
        }
        // Generate serialization for Mirror.ObjectHideMessage
        public static Mirror.ObjectHideMessage _ReadObjectHideMessage_None(this Mirror.NetworkReader reader)
        {
            // Same one-uint layout as the destroy message.
            return new Mirror.ObjectHideMessage
            {
                netId = reader.ReadUInt()
            };
        }
        public static void _WriteObjectHideMessage_None(this Mirror.NetworkWriter writer, Mirror.ObjectHideMessage value)
        {
            writer.WriteUInt(value.netId);
        }
        // Generate serialization for Mirror.EntityStateMessage
        public static Mirror.EntityStateMessage _ReadEntityStateMessage_None(this Mirror.NetworkReader reader)
        {
            // The net id, then a size-prefixed payload segment. The order matches the writer
            // below.
            return new Mirror.EntityStateMessage
            {
                netId = reader.ReadUInt(),
                payload = reader.ReadBytesAndSizeSegment()
            };
        }
        public static void _WriteEntityStateMessage_None(this Mirror.NetworkWriter writer, Mirror.EntityStateMessage value)
        {
            // The net id comes first, so the reader knows which object the following payload
            // belongs to.
            writer.WriteUInt(value.netId);
            writer.WriteBytesAndSizeSegment(value.payload);
        }
        // Generate serialization for Mirror.NetworkPingMessage
        public static Mirror.NetworkPingMessage _ReadNetworkPingMessage_None(this Mirror.NetworkReader reader)
        {
            // A single double.
            return new Mirror.NetworkPingMessage
            {
                clientTime = reader.ReadDouble()
            };
        }
        public static void _WriteNetworkPingMessage_None(this Mirror.NetworkWriter writer, Mirror.NetworkPingMessage value)
        {
            writer.WriteDouble(value.clientTime);
        }
        // Generate serialization for Mirror.NetworkPongMessage
        public static Mirror.NetworkPongMessage _ReadNetworkPongMessage_None(this Mirror.NetworkReader reader)
        {
            // Two doubles, client time then server time. Because both have the same type, swapping
            // these reads would raise no error and would silently exchange the two values.
            return new Mirror.NetworkPongMessage
            {
                clientTime = reader.ReadDouble(),
                serverTime = reader.ReadDouble()
            };
        }
        public static void _WriteNetworkPongMessage_None(this Mirror.NetworkWriter writer, Mirror.NetworkPongMessage value)
        {
            // Client time goes first, to match the reader above.
            writer.WriteDouble(value.clientTime);
            writer.WriteDouble(value.serverTime);
        }
        // Generate serialization for Dravirel.Rooms.Dungeons.DungeonState
        public static Dravirel.Rooms.Dungeons.DungeonState _ReadDungeonState_None(this Mirror.NetworkReader reader)
        {
            // The room id string, then the progress float.
            return new Dravirel.Rooms.Dungeons.DungeonState
            {
                roomId = reader.ReadString(),
                currentProgress = reader.ReadFloat()
            };
        }
        public static void _WriteDungeonState_None(this Mirror.NetworkWriter writer, Dravirel.Rooms.Dungeons.DungeonState value)
        {
            // Same order as the reader: string first, float second.
            writer.WriteString(value.roomId);
            writer.WriteFloat(value.currentProgress);
        }
        // Generate serialization for Dravirel.Rooms.Dungeons.ClusterStatus
        public static Dravirel.Rooms.Dungeons.ClusterStatus _ReadClusterStatus_None(this Mirror.NetworkReader reader)
        {
            // Twelve fields: a string id, the active flag, the level, six dungeon key ints, the
            // mythic flag, then current time and colour as strings. Seven ints sit in a row, so
            // misordering any of them would not fail but would assign keys to the wrong dungeon.
            return new Dravirel.Rooms.Dungeons.ClusterStatus
            {
                id = reader.ReadString(),
                isActive = reader.ReadBool(),
                level = reader.ReadInt(),
                witchDungeonKey = reader.ReadInt(),
                jungleDungeonKey = reader.ReadInt(),
                iceDungeonKey = reader.ReadInt(),
                oceanDungeonKey = reader.ReadInt(),
                hellDungeonKey = reader.ReadInt(),
                verommusDungeonKey = reader.ReadInt(),
                isRunningMythic = reader.ReadBool(),
                currentTime = reader.ReadString(),
                color = reader.ReadString()
            };
        }
        public static void _WriteClusterStatus_None(this Mirror.NetworkWriter writer, Dravirel.Rooms.Dungeons.ClusterStatus value)
        {
            // Must match the reader's twelve-field order exactly. Current time is sent as a
            // string, not as a number.
            writer.WriteString(value.id);
            writer.WriteBool(value.isActive);
            writer.WriteInt(value.level);
            writer.WriteInt(value.witchDungeonKey);
            writer.WriteInt(value.jungleDungeonKey);
            writer.WriteInt(value.iceDungeonKey);
            writer.WriteInt(value.oceanDungeonKey);
            writer.WriteInt(value.hellDungeonKey);
            writer.WriteInt(value.verommusDungeonKey);
            writer.WriteBool(value.isRunningMythic);
            writer.WriteString(value.currentTime);
            writer.WriteString(value.color);
        }
        // Generate serialization for Dravirel.Rooms.Dungeons.StartCluster
        public static Dravirel.Rooms.Dungeons.StartCluster _ReadStartCluster_None(this Mirror.NetworkReader reader)
        {
            // The id string, then the int level.
            return new Dravirel.Rooms.Dungeons.StartCluster
            {
                id = reader.ReadString(),
                level = reader.ReadInt()
            };
        }
        public static void _WriteStartCluster_None(this Mirror.NetworkWriter writer, Dravirel.Rooms.Dungeons.StartCluster value)
        {
            // Same two fields in the same order as the reader.
            writer.WriteString(value.id);
            writer.WriteInt(value.level);
        }
        // Generate serialization for Dravirel.Rooms.Dungeons.EndCluster
        public static Dravirel.Rooms.Dungeons.EndCluster _ReadEndCluster_None(this Mirror.NetworkReader reader)
        {
            // A single string field.
            return new Dravirel.Rooms.Dungeons.EndCluster
            {
                id = reader.ReadString()
            };
        }
        public static void _WriteEndCluster_None(this Mirror.NetworkWriter writer, Dravirel.Rooms.Dungeons.EndCluster value)
        {
            writer.WriteString(value.id);
        }
        // Generate serialization for Dravirel.Misc.GateType
        public static void _WriteGateTypeAlt0_None(this Mirror.NetworkWriter writer, Dravirel.Misc.GateType value)
        {
            // Gate type goes out as its int value. _ReadGateTypeAlt0_None below reverses this.
            writer.WriteInt((int)value);
        }
        public static Dravirel.Misc.GateType _ReadGateTypeAlt0_None(this Mirror.NetworkReader reader)
        {
            // The int is cast back with no check that it names a member of the enum.
            return (Dravirel.Misc.GateType)reader.ReadInt();
        }
        // Generate serialization for Dravirel.Item.ItemEntityNetwork
        public static void _WriteItemEntityNetworkAlt0_None(this Mirror.NetworkWriter writer, Dravirel.Item.ItemEntityNetwork value)
        {
            // Only the NetworkWriter should check these values, if they are null then they should be sent as
            // null and this check needs to be avoided so that the NetworkReader knows what to expect
            if (value == null)
            {
                // A null item writes only the false flag, so the stream holds a single bool for
                // this value.
                writer.WriteBool(false);
                // Returning here skips every field. The reader likewise stops after reading the
                // false flag.
                return;
            }
            // A true flag means all fields follow: rarity, then power as an int, then twelve
            // floats.
            writer.WriteBool(true);
            // Uses the rarity writer defined below, so a change to how rarity is encoded also
            // changes the item layout.
            writer._WriteRarity_None(value.rarity);
            // Power is the only int stat. Everything from physicAttack down is a float.
            writer.WriteInt(value.power);
            writer.WriteFloat(value.physicAttack);
            writer.WriteFloat(value.magicAttack);
            writer.WriteFloat(value.hp);
            writer.WriteFloat(value.mana);
            writer.WriteFloat(value.armor);
            writer.WriteFloat(value.magicArmor);
            writer.WriteFloat(value.attackSpeed);
            writer.WriteFloat(value.cooldownReduction);
            writer.WriteFloat(value.moveSpeed);
            writer.WriteFloat(value.critical);
            writer.WriteFloat(value.fishingPower);
            // The final float. The reader must end on the same field, or the next value in the
            // stream would be read from the wrong bytes.
            writer.WriteFloat(value.gatheringPower);
        }
        // Generate serialization for Dravirel.Item.Rarity
        public static void _WriteRarity_None(this Mirror.NetworkWriter writer, Dravirel.Item.Rarity value)
        {
            // Rarity travels as its int value and is shared by the item writer above.
            writer.WriteInt((int)value);
        }
        public static Dravirel.Item.Rarity _ReadRarity_None(this Mirror.NetworkReader reader)
        {
            // The int is cast to the enum without validation.
            return (Dravirel.Item.Rarity)reader.ReadInt();
        }
        public static Dravirel.Item.ItemEntityNetwork _ReadItemEntityNetworkAlt0_None(this Mirror.NetworkReader reader)
        {
            // The presence flag is read first. False yields null and consumes nothing more,
            // matching the early return in the writer.
            if (!reader.ReadBool())
            {
                return null;
            }
            // Field order follows the writer from rarity through gatheringPower. For an item with
            // power 50, the stream holds true, the rarity number, 50, then the twelve floats,
            // physicAttack first and gatheringPower last.
            return new Dravirel.Item.ItemEntityNetwork
            {
                rarity = reader._ReadRarity_None(),
                power = reader.ReadInt(),
                physicAttack = reader.ReadFloat(),
                magicAttack = reader.ReadFloat(),
                hp = reader.ReadFloat(),
                mana = reader.ReadFloat(),
                armor = reader.ReadFloat(),
                magicArmor = reader.ReadFloat(),
                attackSpeed = reader.ReadFloat(),
                cooldownReduction = reader.ReadFloat(),
                moveSpeed = reader.ReadFloat(),
                critical = reader.ReadFloat(),
                fishingPower = reader.ReadFloat(),
                gatheringPower = reader.ReadFloat()
            };
        }
        // Generate serialization for Dravirel.RPG.Enemies.DeathParticleType
        public static void _WriteDeathParticleType_None(this Mirror.NetworkWriter writer, Dravirel.RPG.Enemies.DeathParticleType value)
        {
            // Same int-cast encoding as the other game enums in this class.
            writer.WriteInt((int)value);
        }
        public static Dravirel.RPG.Enemies.DeathParticleType _ReadDeathParticleType_None(this Mirror.NetworkReader reader)
        {
            // The cast accepts any int, so an unnamed number arrives as an enum value without a
            // matching member.
            return (Dravirel.RPG.Enemies.DeathParticleType)reader.ReadInt();
        }
        // Generate serialization for Dravirel.RPG.DamageType
        public static void _WriteDamageType_None(this Mirror.NetworkWriter writer, Dravirel.RPG.DamageType value)
        {
            // Damage type is sent as an int.
            writer.WriteInt((int)value);
        }
        public static Dravirel.RPG.DamageType _ReadDamageType_None(this Mirror.NetworkReader reader)
        {
            return (Dravirel.RPG.DamageType)reader.ReadInt();
        }
        // Generate serialization for Dravirel.RPG.Elements
        public static void _WriteElements_None(this Mirror.NetworkWriter writer, Dravirel.RPG.Elements value)
        {
            // Elements are sent as an int. If the enum is used as a set of flags, combined values
            // survive because the full int is carried.
            writer.WriteInt((int)value);
        }
        public static Dravirel.RPG.Elements _ReadElements_None(this Mirror.NetworkReader reader)
        {
            return (Dravirel.RPG.Elements)reader.ReadInt();
        }
        // Generate serialization for Dravirel.RPG.ParalyzeType
        public static void _WriteParalyzeType_None(this Mirror.NetworkWriter writer, Dravirel.RPG.ParalyzeType value)
        {
            // Paralyze type is sent as an int and read back by a plain cast.
            writer.WriteInt((int)value);
        }
        public static Dravirel.RPG.ParalyzeType _ReadParalyzeType_None(this Mirror.NetworkReader reader)
        {
            return (Dravirel.RPG.ParalyzeType)reader.ReadInt();
        }
        // Generate serialization for Dravirel.Boss.BossType
        public static void _WriteBossType_None(this Mirror.NetworkWriter writer, Dravirel.Boss.BossType value)
        {
            // Boss type is sent as an int.
            writer.WriteInt((int)value);
        }
        public static Dravirel.Boss.BossType _ReadBossType_None(this Mirror.NetworkReader reader)
        {
            return (Dravirel.Boss.BossType)reader.ReadInt();
        }
        // Generate serialization for Dravirel.City.BuildingType
        public static void _WriteBuildingType_None(this Mirror.NetworkWriter writer, Dravirel.City.BuildingType value)
        {
            // Building type is sent as an int.
            writer.WriteInt((int)value);
        }
        public static Dravirel.City.BuildingType _ReadBuildingType_None(this Mirror.NetworkReader reader)
        {
            return (Dravirel.City.BuildingType)reader.ReadInt();
        }
        // Generate serialization for Dravirel.Events.EventType
        public static void _WriteEventType_None(this Mirror.NetworkWriter writer, Dravirel.Events.EventType value)
        {
            // Event type is sent as an int. Its reader below is the last type-specific method in
            // the class.
            writer.WriteInt((int)value);
        }
        public static Dravirel.Events.EventType _ReadEventType_None(this Mirror.NetworkReader reader)
        {
            return (Dravirel.Events.EventType)reader.ReadInt();
        }
        /// <summary>
        /// Unity calls this before the first scene loads, so every delegate below is in place
        /// before scene objects can send or receive data.
        /// </summary>
        [UnityEngine.RuntimeInitializeOnLoadMethod(UnityEngine.RuntimeInitializeLoadType.BeforeSceneLoad)]
        public static void InitReadWriters()
        {
            // Writer<T> is a generic static holder, so each closed type such as Writer<byte> has
            // its own write field. Assigning it here makes that type serializable through the
            // by-type lookup.
            Writer<byte>.write = NetworkWriterExtensions.WriteByte;
            Writer<sbyte>.write = NetworkWriterExtensions.WriteSByte;
            Writer<char>.write = NetworkWriterExtensions.WriteChar;
            Writer<bool>.write = NetworkWriterExtensions.WriteBool;
            Writer<ushort>.write = NetworkWriterExtensions.WriteUShort;
            Writer<short>.write = NetworkWriterExtensions.WriteShort;
            Writer<uint>.write = NetworkWriterExtensions.WriteUInt;
            Writer<int>.write = NetworkWriterExtensions.WriteInt;
            Writer<ulong>.write = NetworkWriterExtensions.WriteULong;
            Writer<long>.write = NetworkWriterExtensions.WriteLong;
            Writer<float>.write = NetworkWriterExtensions.WriteFloat;
            Writer<double>.write = NetworkWriterExtensions.WriteDouble;
            Writer<decimal>.write = NetworkWriterExtensions.WriteDecimal;
            Writer<string>.write = NetworkWriterExtensions.WriteString;
            // Byte arrays and array segments both use size-prefixed writers, so the receiver
            // learns the length before the bytes.
            Writer<byte[]>.write = NetworkWriterExtensions.WriteBytesAndSize;
            Writer<ArraySegment<byte>>.write = NetworkWriterExtensions.WriteBytesAndSizeSegment;
            Writer<Vector2>.write = NetworkWriterExtensions.WriteVector2;
            Writer<Vector3>.write = NetworkWriterExtensions.WriteVector3;
            Writer<Vector4>.write = NetworkWriterExtensions.WriteVector4;
            Writer<Vector2Int>.write = NetworkWriterExtensions.WriteVector2Int;
            Writer<Vector3Int>.write = NetworkWriterExtensions.WriteVector3Int;
            Writer<Color>.write = NetworkWriterExtensions.WriteColor;
            Writer<Color32>.write = NetworkWriterExtensions.WriteColor32;
            Writer<Quaternion>.write = NetworkWriterExtensions.WriteQuaternion;
            Writer<Rect>.write = NetworkWriterExtensions.WriteRect;
            Writer<Plane>.write = NetworkWriterExtensions.WritePlane;
            Writer<Ray>.write = NetworkWriterExtensions.WriteRay;
            Writer<Matrix4x4>.write = NetworkWriterExtensions.WriteMatrix4x4;
            Writer<Guid>.write = NetworkWriterExtensions.WriteGuid;
            // Networked object and Unity object references use the writers in
            // NetworkWriterExtensions.
            Writer<NetworkIdentity>.write = NetworkWriterExtensions.WriteNetworkIdentity;
            Writer<NetworkBehaviour>.write = NetworkWriterExtensions.WriteNetworkBehaviour;
            Writer<Transform>.write = NetworkWriterExtensions.WriteTransform;
            Writer<GameObject>.write = NetworkWriterExtensions.WriteGameObject;
            Writer<Uri>.write = NetworkWriterExtensions.WriteUri;
            // From here on, the type-specific write methods of this class are registered, one per
            // type. Their signatures fit the delegate because each takes the writer first and the
            // value second.
            Writer<Mirror.ReadyMessage>.write = Mirror.GeneratedNetworkCode._WriteReadyMessage_None;
            Writer<Mirror.NotReadyMessage>.write = Mirror.GeneratedNetworkCode._WriteNotReadyMessage_None;
            Writer<Mirror.AddPlayerMessage>.write = Mirror.GeneratedNetworkCode._WriteAddPlayerMessage_None;
            Writer<Mirror.SceneMessage>.write = Mirror.GeneratedNetworkCode._WriteSceneMessage_None;
            // The scene operation gets its own registration, so it can be written by type as well
            // as through the scene message.
            Writer<Mirror.SceneOperation>.write = Mirror.GeneratedNetworkCode._WriteSceneOperation_None;
            Writer<Mirror.CommandMessage>.write = Mirror.GeneratedNetworkCode._WriteCommandMessage_None;
            Writer<Mirror.RpcMessage>.write = Mirror.GeneratedNetworkCode._WriteRpcMessage_None;
            Writer<Mirror.SpawnMessage>.write = Mirror.GeneratedNetworkCode._WriteSpawnMessage_None;
            Writer<Mirror.ObjectSpawnStartedMessage>.write = Mirror.GeneratedNetworkCode._WriteObjectSpawnStartedMessage_None;
            Writer<Mirror.ObjectSpawnFinishedMessage>.write = Mirror.GeneratedNetworkCode._WriteObjectSpawnFinishedMessage_None;
            Writer<Mirror.ObjectDestroyMessage>.write = Mirror.GeneratedNetworkCode._WriteObjectDestroyMessage_None;
            Writer<Mirror.ObjectHideMessage>.write = Mirror.GeneratedNetworkCode._WriteObjectHideMessage_None;
            Writer<Mirror.EntityStateMessage>.write = Mirror.GeneratedNetworkCode._WriteEntityStateMessage_None;
            Writer<Mirror.NetworkPingMessage>.write = Mirror.GeneratedNetworkCode._WriteNetworkPingMessage_None;
            Writer<Mirror.NetworkPongMessage>.write = Mirror.GeneratedNetworkCode._WriteNetworkPongMessage_None;
            // The character creation message uses Serialize and Deserialize from another class
            // instead of a pair from this class. Its wire layout is defined there.
            Writer<Dravirel.DefinitiveNetwork.CreateCharacterMessage>.write = Dravirel.DefinitiveNetwork.CreateCharacterMessageFunctions.Serialize;
            Writer<Dravirel.Rooms.Dungeons.DungeonState>.write = Mirror.GeneratedNetworkCode._WriteDungeonState_None;
            Writer<Dravirel.Rooms.Dungeons.ClusterStatus>.write = Mirror.GeneratedNetworkCode._WriteClusterStatus_None;
            Writer<Dravirel.Rooms.Dungeons.StartCluster>.write = Mirror.GeneratedNetworkCode._WriteStartCluster_None;
            Writer<Dravirel.Rooms.Dungeons.EndCluster>.write = Mirror.GeneratedNetworkCode._WriteEndCluster_None;
            // The Alt0 methods are the ones registered for gate type and for the item type.
            Writer<Dravirel.Misc.GateType>.write = Mirror.GeneratedNetworkCode._WriteGateTypeAlt0_None;
            // With this registration, anything written by type as an item gets the null-flag
            // encoding.
            Writer<Dravirel.Item.ItemEntityNetwork>.write = Mirror.GeneratedNetworkCode._WriteItemEntityNetworkAlt0_None;
            Writer<Dravirel.Item.Rarity>.write = Mirror.GeneratedNetworkCode._WriteRarity_None;
            Writer<Dravirel.RPG.Enemies.DeathParticleType>.write = Mirror.GeneratedNetworkCode._WriteDeathParticleType_None;
            Writer<Dravirel.RPG.DamageType>.write = Mirror.GeneratedNetworkCode._WriteDamageType_None;
            Writer<Dravirel.RPG.Elements>.write = Mirror.GeneratedNetworkCode._WriteElements_None;
            Writer<Dravirel.RPG.ParalyzeType>.write = Mirror.GeneratedNetworkCode._WriteParalyzeType_None;
            Writer<Dravirel.Boss.BossType>.write = Mirror.GeneratedNetworkCode._WriteBossType_None;
            Writer<Dravirel.City.BuildingType>.write = Mirror.GeneratedNetworkCode._WriteBuildingType_None;
            Writer<Dravirel.Events.EventType>.write = Mirror.GeneratedNetworkCode._WriteEventType_None;
            // Reader registrations follow the same pattern with Reader<T>.read. Each must pair
            // with the writer registered for the same type, since the two agree only by field
            // order.
            Reader<byte>.read = NetworkReaderExtensions.ReadByte;
            Reader<sbyte>.read = NetworkReaderExtensions.ReadSByte;
            Reader<char>.read = NetworkReaderExtensions.ReadChar;
            Reader<bool>.read = NetworkReaderExtensions.ReadBool;
            Reader<short>.read = NetworkReaderExtensions.ReadShort;
            Reader<ushort>.read = NetworkReaderExtensions.ReadUShort;
            Reader<int>.read = NetworkReaderExtensions.ReadInt;
            Reader<uint>.read = NetworkReaderExtensions.ReadUInt;
            Reader<long>.read = NetworkReaderExtensions.ReadLong;
            Reader<ulong>.read = NetworkReaderExtensions.ReadULong;
            Reader<float>.read = NetworkReaderExtensions.ReadFloat;
            Reader<double>.read = NetworkReaderExtensions.ReadDouble;
            Reader<decimal>.read = NetworkReaderExtensions.ReadDecimal;
            Reader<string>.read = NetworkReaderExtensions.ReadString;
            // Size-prefixed readers for byte arrays and segments, matching the writers registered
            // above.
            Reader<byte[]>.read = NetworkReaderExtensions.ReadBytesAndSize;
            Reader<ArraySegment<byte>>.read = NetworkReaderExtensions.ReadBytesAndSizeSegment;
            Reader<Vector2>.read = NetworkReaderExtensions.ReadVector2;
            Reader<Vector3>.read = NetworkReaderExtensions.ReadVector3;
            Reader<Vector4>.read = NetworkReaderExtensions.ReadVector4;
            Reader<Vector2Int>.read = NetworkReaderExtensions.ReadVector2Int;
            Reader<Vector3Int>.read = NetworkReaderExtensions.ReadVector3Int;
            Reader<Color>.read = NetworkReaderExtensions.ReadColor;
            Reader<Color32>.read = NetworkReaderExtensions.ReadColor32;
            Reader<Quaternion>.read = NetworkReaderExtensions.ReadQuaternion;
            Reader<Rect>.read = NetworkReaderExtensions.ReadRect;
            Reader<Plane>.read = NetworkReaderExtensions.ReadPlane;
            Reader<Ray>.read = NetworkReaderExtensions.ReadRay;
            Reader<Matrix4x4>.read = NetworkReaderExtensions.ReadMatrix4x4;
            Reader<Guid>.read = NetworkReaderExtensions.ReadGuid;
            Reader<Transform>.read = NetworkReaderExtensions.ReadTransform;
            Reader<GameObject>.read = NetworkReaderExtensions.ReadGameObject;
            Reader<NetworkIdentity>.read = NetworkReaderExtensions.ReadNetworkIdentity;
            Reader<NetworkBehaviour>.read = NetworkReaderExtensions.ReadNetworkBehaviour;
            Reader<NetworkBehaviour.NetworkBehaviourSyncVar>.read = NetworkReaderExtensions.ReadNetworkBehaviourSyncVar;
            Reader<Uri>.read = NetworkReaderExtensions.ReadUri;
            // The readers of this class are registered here in the same sequence as their writers.
            Reader<Mirror.ReadyMessage>.read = Mirror.GeneratedNetworkCode._ReadReadyMessage_None;
            Reader<Mirror.NotReadyMessage>.read = Mirror.GeneratedNetworkCode._ReadNotReadyMessage_None;
            Reader<Mirror.AddPlayerMessage>.read = Mirror.GeneratedNetworkCode._ReadAddPlayerMessage_None;
            Reader<Mirror.SceneMessage>.read = Mirror.GeneratedNetworkCode._ReadSceneMessage_None;
            Reader<Mirror.SceneOperation>.read = Mirror.GeneratedNetworkCode._ReadSceneOperation_None;
            Reader<Mirror.CommandMessage>.read = Mirror.GeneratedNetworkCode._ReadCommandMessage_None;
            Reader<Mirror.RpcMessage>.read = Mirror.GeneratedNetworkCode._ReadRpcMessage_None;
            Reader<Mirror.SpawnMessage>.read = Mirror.GeneratedNetworkCode._ReadSpawnMessage_None;
            Reader<Mirror.ObjectSpawnStartedMessage>.read = Mirror.GeneratedNetworkCode._ReadObjectSpawnStartedMessage_None;
            Reader<Mirror.ObjectSpawnFinishedMessage>.read = Mirror.GeneratedNetworkCode._ReadObjectSpawnFinishedMessage_None;
            Reader<Mirror.ObjectDestroyMessage>.read = Mirror.GeneratedNetworkCode._ReadObjectDestroyMessage_None;
            Reader<Mirror.ObjectHideMessage>.read = Mirror.GeneratedNetworkCode._ReadObjectHideMessage_None;
            Reader<Mirror.EntityStateMessage>.read = Mirror.GeneratedNetworkCode._ReadEntityStateMessage_None;
            Reader<Mirror.NetworkPingMessage>.read = Mirror.GeneratedNetworkCode._ReadNetworkPingMessage_None;
            Reader<Mirror.NetworkPongMessage>.read = Mirror.GeneratedNetworkCode._ReadNetworkPongMessage_None;
            // Deserialize must read the layout that Serialize in the same class writes.
            Reader<Dravirel.DefinitiveNetwork.CreateCharacterMessage>.read = Dravirel.DefinitiveNetwork.CreateCharacterMessageFunctions.Deserialize;
            Reader<Dravirel.Rooms.Dungeons.DungeonState>.read = Mirror.GeneratedNetworkCode._ReadDungeonState_None;
            Reader<Dravirel.Rooms.Dungeons.ClusterStatus>.read = Mirror.GeneratedNetworkCode._ReadClusterStatus_None;
            Reader<Dravirel.Rooms.Dungeons.StartCluster>.read = Mirror.GeneratedNetworkCode._ReadStartCluster_None;
            Reader<Dravirel.Rooms.Dungeons.EndCluster>.read = Mirror.GeneratedNetworkCode._ReadEndCluster_None;
            Reader<Dravirel.Misc.GateType>.read = Mirror.GeneratedNetworkCode._ReadGateTypeAlt0_None;
            // This reader returns null when the presence flag is false, so callers reading an item
            // by type must handle a null result.
            Reader<Dravirel.Item.ItemEntityNetwork>.read = Mirror.GeneratedNetworkCode._ReadItemEntityNetworkAlt0_None;
            Reader<Dravirel.Item.Rarity>.read = Mirror.GeneratedNetworkCode._ReadRarity_None;
            Reader<Dravirel.RPG.Enemies.DeathParticleType>.read = Mirror.GeneratedNetworkCode._ReadDeathParticleType_None;
            Reader<Dravirel.RPG.DamageType>.read = Mirror.GeneratedNetworkCode._ReadDamageType_None;
            Reader<Dravirel.RPG.Elements>.read = Mirror.GeneratedNetworkCode._ReadElements_None;
            Reader<Dravirel.RPG.ParalyzeType>.read = Mirror.GeneratedNetworkCode._ReadParalyzeType_None;
            Reader<Dravirel.Boss.BossType>.read = Mirror.GeneratedNetworkCode._ReadBossType_None;
            Reader<Dravirel.City.BuildingType>.read = Mirror.GeneratedNetworkCode._ReadBuildingType_None;
            // The last assignment. Every step is a plain field store, so running this method again
            // replaces each delegate with the same method.
            Reader<Dravirel.Events.EventType>.read = Mirror.GeneratedNetworkCode._ReadEventType_None;
        }
    }
}
