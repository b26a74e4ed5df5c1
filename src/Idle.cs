using System;
using UniRx;
using UniRx.Triggers;
using UnityEngine;

/// <summary>
/// Idle holds back the idle clip until a stop clip has finished so the run-to-stop animation is not
/// cut off.
/// </summary>
public class Idle : IState
{
    private HeroController hero;
    public Idle(HeroController hero)
    {
        this.hero = hero;
    }

    public void Enter()
    {//Condição para só tocar a animação de idle quando terminar a animação de stop
        // Checks in 80 ms batches of frames and fires once, as soon as neither the current nor the
        // next animator state is the stop clip.
        this.hero.UpdateAsObservable() // Toda vez que o hero for atualizado
                                       /*
                                       Buffer -> WaitForSeconds mais otimizado / alternativa
                                       Where -> if dentro do Subscribe
                                       */
            .Buffer( TimeSpan.FromMilliseconds(80) ) // Esperar um certo tempo
            .Where(_ => hero.animator.GetCurrentAnimatorStateInfo(0).IsName(hero.aStop) == false && hero.animator.GetNextAnimatorStateInfo(0).IsName(hero.aStop) == false) // E a animação de stop e a proxímina animação de stop NÃO estiver sendo executada
            .First() // Simplesmente pegue o primeiro valor das duas verificações anteriores e jogue diretamente abaixo no Subscribe
            .Subscribe(_ => { // Toda vez que as verificações acima forem boas, faça...
                // Re-checks the state because the hero may have left Idle before the deferred
                // callback runs.
                if(hero.stateMachine.currentState.GetType() == typeof(Idle) && hero.isJumping == false) // Se o estado da máquina de estado do personagem ele mesmo do tipo 'Idle(parado)' e o personagem NÃO estiver pular, realize a operação abaixo
                    hero.animator.Play(hero.aIdle);
            });
    }

    public void Execute()
    {
        // Execute runs every frame, so while the stop clip plays this subscribes again each frame;
        // each subscription plays idle once after 350 ms if still idle.
        if(hero.stateMachine.previousState.GetType() == typeof(Run))// Se o estado anterior do personagem for o de correr i.e. se você estava correndo e parou
        {
            if(hero.animator.GetCurrentAnimatorStateInfo(0).IsName(hero.aStop)) // E a animação atualmente realizara for a de parar, realiza a operação;
            {
            this.hero.UpdateAsObservable() // Toda vez que o hero for atualizado
                                            /*
                                            Buffer -> WaitForSeconds mais otimizado / alternativa
                                            */
                .Buffer( TimeSpan.FromMilliseconds(350) ) // Esperar um certo tempo
                .First() // Simplesmente pegue o primeiro valor e jogue diretamente abaixo no Subscribe
                .Subscribe(_ => { // Toda vez que as verificações acima forem boas, faça...
                    if(hero.stateMachine.currentState.GetType() == typeof(Idle) && hero.isJumping == false) // Se o estado da máquina de estado do personagem ele mesmo do tipo 'Idle(parado)' e o personagem NÃO estiver pular, realize a operação abaixo
                        hero.animator.Play(hero.aIdle);
                });
            }

        } else if(!hero.animator.GetCurrentAnimatorStateInfo(0).IsName(hero.aIdle) && hero.isJumping == false) // Em outros momentos, se a animação atual do herói NÃO for a de idle e o personagem NÃO estiver pulando, realize a operação abaixo
        {
            hero.animator.Play(hero.aIdle); // Toca a animação de idle e não necessita das Coroutines
        }
    }
    public void FixedExecute()
    {
    }
    public void Exit()
    {
    }
}
