/*
 * State that plays the fall animation when entered; its per-frame, physics and exit steps do
 * nothing.
 */
using UniRx;
using UnityEngine;

public class Fall : IState
{
    private HeroController hero;
    public Fall(HeroController hero)
    {
        this.hero = hero;
    }

    public void Enter()
    {
        hero.animator.Play(hero.aFall);
    }

    public void Execute()
    {}
    public void FixedExecute()
    {}
    public void Exit()
    {}
}
