using UnityEngine;

/// <summary>
/// Applies the jump impulse on entry; the first jump uses 10x jumpForce and the second 12x, both
/// scaled by the fixed time step.
/// </summary>
public class Jump : IState
{
    private HeroController hero;
    private float stateStartTime; //Para todo personagem que utilizar o state machine, coloca essa função
    private float timeInState => Time.time - stateStartTime;// Tempo desde a entrada no estado
    private bool pulou;

    public Jump(HeroController hero) // Na classe de estado, temos que ter uma fuction que passe o controlador como parametro, como o isntanciamos no start, passamos o controlador como parametro nesse caso
    {
        this.hero = hero;
    }

    public void Enter()
    {
        hero.isJumping = true; // No state que o personagem entra no estado de pulo, logo, personagem pulando
        
        // Clears vertical speed before the second jump so the falling speed of the first does not
        // eat into its impulse.
        if(hero.canDoubleJump)
        {
            hero.rb2d.velocity = new Vector2(hero.rb2d.velocity.x, 0); //Para zerar o velocity em Y;
        }
        
        if(hero.jumpsDone == 1) // no primeiro pulo, aplica uma força de uma certa altura
        {
            hero.rb2d.AddForce(new Vector2(0, 10 * hero.jumpForce) * Time.fixedDeltaTime, ForceMode2D.Force); // 2 parametros (1-Vetor Força, 2-Modo)
        } else { // no segundo pulo, aplica uma força um pouco maior
            hero.rb2d.AddForce(new Vector2(0, 12 * hero.jumpForce) * Time.fixedDeltaTime, ForceMode2D.Force);
        }

        // Horizontal input above 0.1 in either direction picks the horizontal jump clip.
        if(Mathf.Abs(hero.horzInput) > 0.1f) // Se o valor for ir pra qualquer direção, usamos Mathf.Abs
        {
            hero.animator.Play(hero.aHorizontalJump);
        } else
        {
            hero.animator.Play(hero.aJump);
        }
    }
    public void Execute()
    {
        hero.isJumping = true;
    }
    public void FixedExecute()
    {
    }
    public void Exit()
    {
    }
}
