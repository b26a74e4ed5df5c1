using System;
using UniRx;
using UniRx.Triggers;
using UnityEngine;

/// <summary>
/// Ground running; on entry zeroes horizontal speed and starts the run-start clip, then switches to
/// the run loop once the hero is fast enough.
/// </summary>
public class Run : IState
{
    private HeroController hero;
    private float stateStartTime;
    private float timeInState => Time.time - stateStartTime;

    public Run(HeroController hero)
    {
        this.hero = hero;
    }

    public void Enter()
    {
        stateStartTime = Time.time;
        hero.rb2d.velocity = new Vector2(0, hero.rb2d.velocity.y);
        if(hero.isJumping == false)
        {
            hero.StartCoroutine("PlayRunAnimation");
        }
        // Collects physics frames where speed is above half MaxAnimationSpeed while run-start
        // plays, in 400 ms batches, and acts on the first batch only.
        this.hero.FixedUpdateAsObservable() // Toda vez que o hero for atualizado na física
                                       /*
                                       Buffer -> WaitForSeconds mais otimizado / alternativa
                                       Where -> if dentro do Subscribe
                                       */
            .Where(_ => {
                return hero.getMovementSpeed() > 0.5f && hero.animator.GetCurrentAnimatorStateInfo(0).IsName(hero.aRunStart) == true && hero.isJumping == false;
                }) // Se o personagem estiver rápido o suficiente, a animação de início de corrida estiver sendo executada e ele NÃO estiver pulando
            .Buffer( TimeSpan.FromMilliseconds(400) ) // Esperar um certo tempo
            .First() // Simplesmente pegue o primeiro valor das duas verificações anteriores e jogue diretamente abaixo no Subscribe
            .Subscribe(_ => { // Toda vez que as verificações acima forem boas, faça...
                // Repeats the checks because the hero may have jumped or left Run during the 400
                // ms wait.
                if(hero.stateMachine.currentState.GetType() == typeof(Run) && hero.isJumping == false)
                {
                    if(hero.animator.GetCurrentAnimatorStateInfo(0).IsName(hero.aRunStart) && hero.isJumping == false)
                    {
                        if(hero.animator.GetCurrentAnimatorStateInfo(0).IsName(hero.aJump) == false)
                        {
                            if(hero.animator.GetCurrentAnimatorStateInfo(0).IsName(hero.aHorizontalJump) == false)
                            {
                                hero.animator.Play(hero.aRun);
                            }
                        }
                    }
                }
            });
    }
    public void Execute()
    {
    }
    public void FixedExecute()
    {
        hero.rb2d.velocity = new Vector2(hero.horzInput * hero.speed * Time.fixedDeltaTime, hero.rb2d.velocity.y);
     
    }
    /// <summary>
    /// Uses nextState, so the machine must set it before calling Exit.
    /// </summary>
    public void Exit()
    {
        
        if(hero.isJumping == false)
        {
            if(hero.stateMachine.nextState.GetType() == typeof(Turn))
            {
                Debug.Log("BIRL!");
            }
            if(hero.stateMachine.nextState.GetType() == typeof(Idle))
            {
                hero.rb2d.velocity = new Vector2(0, hero.rb2d.velocity.y); // Para completamente o personagem no eixo x, velocity determina a velocidadde do objeto;
                // The stop clip plays only after more than 0.5 s of running on the ground, so
                // short taps stop without it.
                if(timeInState > 0.5f && hero.isJumping == false && hero.grounded == true) // Se o tempo que o personagem está correndo ultrapassou 0.5f E ele não estiver pulando E estiver no chão...
                {
                    hero.animator.Play(hero.aStop); // Executa a animação de parar 
                    
                }
            }
        }
    }
}
