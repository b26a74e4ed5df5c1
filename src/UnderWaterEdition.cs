/*
 * Swaps the body's gravity scale and the hero's jump height to underwater values on contact, and
 * restores the values captured in Start on exit.
 */
using UnityEngine;

public class UnderWaterEdition : MonoBehaviour
{
    public float gravityUnderWater, jumpHeightUnderWater;
    float bufferGravity, bufferJumpHeight;
    public Rigidbody2D rigidbody2D;
    public HeroControllerManager heroControllerManager;

    private void Start() {
        // Originals are read only once here, so WaterExit overwrites any later changes made
        // elsewhere.
        bufferGravity = rigidbody2D.gravityScale;
        bufferJumpHeight = heroControllerManager.jumpHeight;
    }

    public void WaterContact()
    {
        rigidbody2D.gravityScale = gravityUnderWater;
        heroControllerManager.jumpHeight = jumpHeightUnderWater;
    }

    public void WaterExit(){
        rigidbody2D.gravityScale = bufferGravity;
        heroControllerManager.jumpHeight = bufferJumpHeight;
    }


}
