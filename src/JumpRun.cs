using UnityEngine;

/// <summary>
/// Air movement: sets horizontal velocity from input each physics step and zeroes it on entry and
/// exit so ground speed does not carry over.
/// </summary>
public class JumpRun : IState
{
    private HeroController hero;
    private float stateStartTime; //Para todo personagem que utilizar o state machine, coloca essa função
    private float timeInState => Time.time - stateStartTime;// Tempo desde a entrada no estado

    public JumpRun(HeroController hero) // Na classe de estado, temos que ter uma fuction que passe o controlador como parametro, como o isntanciamos no start, passamos o controlador como parametro nesse caso
    {
        this.hero = hero;
    }

    public void Enter()
    {
        hero.isJumping = true; // No state que o personagem entra no estado de pulo, logo, personagem pulando
        stateStartTime = Time.time;
        hero.rb2d.velocity = new Vector2(0, hero.rb2d.velocity.y);
    }
    public void Execute()
    {
        hero.isJumping = true;
    }
    public void FixedExecute()
    {
        // Same formula as Run, so air and ground speed match for equal input.
        hero.rb2d.velocity = new Vector2(hero.horzInput * hero.speed * Time.fixedDeltaTime, hero.rb2d.velocity.y);
    }
    public void Exit()
    {
        hero.rb2d.velocity = new Vector2(0, hero.rb2d.velocity.y);
    }
}
