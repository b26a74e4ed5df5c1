using Noyah.World;

using Mirror;

using System.Linq;

using static Dravirel.World.Chunk;
using UnityEngine;


/// <summary>
/// Packs a chunk into one int: biome in bits 0-4, vertical level in 5-10, horizontal position in
/// 11-15, room type in 16-22, room variation in 23-26.
/// </summary>
static public class ChunkEncoder
{
    /// <summary>
    /// No field is masked before shifting, so a value wider than its slot spills into the next
    /// field; valid ranges are biome 0-31, vertical 0-63, horizontal 0-31, type 0-127, variation
    /// 0-15.
    /// </summary>
    static public int Encode(Dravirel.World.Chunk chunk)
    {
        int encodedChunk;

        int encodedRoomVariation = chunk.roomVariation; // Variação da sala
        int encodedRoomType = (int)chunk.roomType; // Tipo da sala
        int encodedHorizontalPosition = chunk.horizontalPosition; // Posição horizontal no mapa
        // Only the magnitude of verticalLevel is stored, so Decode always returns a non-negative
        // level; -3 and 3 encode the same way.
        int encodedVerticalPosition = Mathf.Abs(chunk.verticalLevel); // Posição vertical no mapa
        int encodedBiome = chunk.GetBiomeOrder(); // Bioma/ambientação da sala

        /*
        Cada bit do inteiro (32 bits ao todo) guarda parte da informação:
        5 bits (0-4) ______________________ Bioma;
        6 bits (5-10) _____________________ verticalPosition;
        5 bits (11-15) ____________________ horizontalPosition;
        7 bits (16-22) ____________________ O tipo da sala;
        4 bits (23-26) ____________________ roomVariation;
        */

        encodedChunk = 0; // Isso será usado para realizar as operações de bitwise, ou seja, conseguimos "jogar" valores distintos dentro desse inteiro

        // Example: variation 2, type 5, horizontal 4, vertical 3, biome 1 gives
        // (2<<23)|(5<<16)|(4<<11)|(3<<5)|1 = 16777216+327680+8192+96+1 = 17113185.
        encodedChunk |= encodedRoomVariation << 23; // |= (Ou Lógico) -> junta o valor deslocado ao pacote

        encodedChunk |= encodedRoomType << 16; // Mesma coisa acima, o encodedRoomtype está junto no pacote agr

        encodedChunk |= encodedHorizontalPosition << 11; // Bit-wise chunk, assim deslocamos para que a informação do Horizontal seja colocada no pacote com os demais bits;

        encodedChunk |= encodedVerticalPosition << 5; // Deslocamos a informação do Vertical para logo após o bioma

        encodedChunk |= encodedBiome; //Nao precisa de shift pois shiftamos os outros antes para colocar o bioma nos primeiros bits sem deslocamentos


        return encodedChunk;

    }


    /// <summary>
    /// Inverse of Encode: each field is masked out and shifted back to bit 0; the masks must stay
    /// in step with Encode's shifts.
    /// </summary>
    static public Dravirel.World.Chunk Decode(int encodedChunk)
    {

        int maskRoomVariation = 0b00000111100000000000000000000000, // Descobrindo a mascara da roomVariation;
            maskRoomType      = 0b00000000011111110000000000000000, // Descobrindo a mascara da roomType;
            maskHorizontalPosition = 0b00000000000000001111100000000000, // Descobrindo a mascara do Horizontal
            maskVerticalPosition   = 0b00000000000000000000011111100000, // Descobrindo a mascara do Vertical
            maskBiomaAmbient       = 0b00000000000000000000000000011111; // Descobrindo a mascara do Bioma

        // Bits 27-31 are never written by Encode and are ignored here.
        int encodedRoomVariation = (encodedChunk & maskRoomVariation) >> 23;
        int encodedRoomType = (encodedChunk & maskRoomType) >> 16;
        int encodedHorizontalPosition = (encodedChunk & maskHorizontalPosition) >> 11;
        int encodedVerticalPosition = (encodedChunk & maskVerticalPosition) >> 5;
        int encodedBioma = encodedChunk & maskBiomaAmbient;

                Dravirel.World.Chunk chunk = new Dravirel.World.Chunk(         
                    (Noyah.World.RoomType)encodedRoomType, //Converte o encodedRoomType para o ENUM
                            encodedRoomVariation,
                            encodedHorizontalPosition,
                            encodedVerticalPosition
                    );
                
                chunk.SetBiomeOrder(encodedBioma);

            
        return chunk;
    }
}
