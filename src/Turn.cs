/*
 * State that plays the flip animation on entry only when the hero is grounded, and stops animator
 * playback on exit.
 */
using UniRx;
using UnityEngine;

public class Turn : IState
{
    private HeroController hero;
    public Turn(HeroController hero)
    {
        this.hero = hero;
    }

    public void Enter()
    {
        if(hero.grounded)
        {
            hero.animator.Play(hero.aFlip);
        }
    }

    public void Execute()
    {
        
    }
    public void FixedExecute()
    {
    }
    public void Exit()
    {
        hero.animator.StopPlayback();
    }
}
