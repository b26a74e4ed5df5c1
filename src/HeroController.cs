using Mirror;
using System.Collections;
using System.Collections.Generic;
using UniRx;
using UniRx.Triggers;
using UnityEngine;

/// <summary>
/// Hero movement driven by a state machine; Update reads input and picks states, FixedUpdate lets
/// the current state apply physics.
/// </summary>
public class HeroController : MonoBehaviour
{
    public StateMachine stateMachine;
    public StateMachine jumpStateMachine;
    private IState idle;
    private IState run;
    private IState turn;
    private IState jump;
    private IState fall;
    private IState jumpRun;

    private CreatureStates.Dir flipDirection;

    [Header("Player variables")]
    public float speed = 10f;
    [SerializeField] protected float jumpVelocity = 100f;
    [SerializeField] protected float jumpMaxHeight = 10f;
    protected float MaxAnimationSpeed = 20f;

    public float horzInput;
    public bool horzButton;

    public bool jumpJustPressed;
    public bool jumpHeld;
    public bool jumpUp;
    public float jumpForce;
    public bool canDoubleJump;
    public bool isJumping;
    public bool isFalling;

    public bool grounded;
    public LayerMask whatIsGround;
    public Transform groundCheck;
    public float groundCheckRadius;

    public int jumpsDone;
    private float jumpStartTime;
    /// <summary>
    /// Seconds since the last jump started; used to ignore a jump release that comes too soon after
    /// the press.
    /// </summary>
    private float endJumpTime => Time.time - jumpStartTime; // Variable responsible to calculate the time in dobule jump;

    [Header("Animation")]
    public string aIdle = "idle";
    public string aRunStart = "run1";
    public string aRun = "run2";
    public string aStop = "stop";
    public string aFlip = "flip";
    public string aJump = "jump";
    public string aFall = "fall";
    public string aHorizontalJump = "horizontalJump";

    [Header("Player Components")]
    public Rigidbody2D rb2d;
    public Animator animator;

    [SerializeField]
    private GameObject floorSensor;
    void Start()
    {
        rb2d = GetComponent<Rigidbody2D>();

        idle = new Idle(this);
        run = new Run(this);
        turn = new Turn(this);
        jump = new Jump(this);
        fall = new Fall(this);
        jumpRun = new JumpRun(this);

        // Scaled up because Run and JumpRun multiply by Time.fixedDeltaTime; with 10 and a 0.02
        // step, full input gives 10 * 1000 * 0.02 = 200 units per second.
        speed *= 1000;

        stateMachine = new StateMachine();
        jumpStateMachine = new StateMachine();

        // Both previous and next are seeded so states that inspect them (Idle.Execute, Run.Exit)
        // never see null on the first transition.
        stateMachine.previousState = idle;
        stateMachine.nextState = idle;
        stateMachine.ChangeState(idle);
        
        // Switches to fall once per jump: only after 0.5 s in the air and only while moving down
        // faster than 0.5; isFalling stops repeated ChangeState calls until grounded resets it.
        this.UpdateAsObservable()
        .Where(_ => isJumping && !grounded && rb2d.velocity.y < -0.5f)
        .Subscribe(_ =>
        {
            if(isFalling)
                return;
            if(Time.time - jumpStartTime > 0.5)
            {
                stateMachine.ChangeState(fall);
                isFalling = true;
            }
            return;
        });   
    }

    void OnDrawGizmos()
    {
        // Shows the ground probe in the editor; groundCheck must be assigned or this throws while
        // drawing.
        Gizmos.DrawSphere(groundCheck.position, groundCheckRadius);
    }

    void Update()
    {
        // Movement logic
        horzButton = Input.GetButton("Horizontal"); // Se algum botão de movimento espefico foi pressionado (esquerda ou direita)
        horzInput = Input.GetAxis("Horizontal"); // Se algum eixo de movimento foi ativado (esquerda ou direita)

        jumpJustPressed = Input.GetButtonDown("Jump"); // se algum botão de pulo foi pressionado (X ou A ou Espaço)
        jumpUp = Input.GetButtonUp("Jump"); // Se foi finalizada a interação com o botão de pulo (X ou A ou Espaço)
        grounded = Physics2D.OverlapCircle(groundCheck.position, groundCheckRadius, whatIsGround); // Se foi identificado algum groundCheck

        if(grounded && !(isJumping && Time.fixedTime <= jumpStartTime)) // Se o personagem identificou a camada de chão a partir do groundCheck;
        {
            // Landing resets the jump counter and flags, which is what allows the next ground jump
            // and a fresh double jump.
            jumpsDone = 0; // Garantia que não conseguirá executar a operação de pulo infinitamente
            // A running hero stays in Run on the ground; every other state falls back to idle on
            // landing.
            if(stateMachine.currentState.GetType() != typeof(Run)) // Identifica se o personagem não está no estado de correr e se for verdadeiro, realiza a operação;
            {
                stateMachine.ChangeState(idle); // State Machine entra no estado 'idle'
            }
            isJumping = false; // Se o personagem estiver no chão, garantimos que o personagem tecnicamente não está pulando;
            isFalling = false;
            canDoubleJump = false; // Como o personagem está no chão, NÃO consegue pular e NÃO está caindo;
        }

        // Flip logic
        if(isJumping == false && animator.GetCurrentAnimatorStateInfo(0).IsName(aJump) == false && animator.GetCurrentAnimatorStateInfo(0).IsName(aHorizontalJump) == false) // Caso o personagem não esteja pulando e nem as animações de pulo nem de pulo horizontal estejam sendo realizadas
        {
            if(horzInput > 0) //Direita
            {
                stateMachine.ChangeState(run);
                flip();
            }
            else if(horzInput < 0) //Esquerda
            {
                stateMachine.ChangeState(run);
                flip();
            }
            else if(horzInput == 0 && horzButton)
            {
                stateMachine.ChangeState(turn);
            }
        }
        else // Se estiver pulando ou alguma animação de pulo estiver sendo realizada, realiza as ações abaixo para garantir a animação em determinadas situações
        {
            if(horzInput > 0) //Direita
            {
                stateMachine.ChangeState(jumpRun);
                flip();
            }
            else if(horzInput < 0) //Esquerda
            {
                stateMachine.ChangeState(jumpRun);
                flip();
            }
        } 
        // Jump logic
        if(jumpJustPressed) // Caso o botão de pulo tenha sido pressionado;
        {
            // A second jump needs canDoubleJump, which is only granted when the first jump button
            // is released; holding through the first jump blocks the double jump.
            if(grounded || canDoubleJump) // E o personagem estiver no chão OU tiver habilidade de pular duas vezes;
            {
                if(jumpsDone < 2) // Se o número de pulos feitos for menor que 2, pode
                {   
                    stateMachine.ChangeState(jump); // State Machine realiza a mudança de estado para jump (pulo)
                    jumpsDone++; // Incrementa um pulo;
                    jumpStartTime = Time.time;
                    isJumping = true; // Garante que o personagem está no estado de pulo;
                }
            }
        }

        if(jumpUp) // Caso o botão de pulo tenha sido solto
        {
            // Releasing jump early cuts upward speed to zero for a variable height; the 0.02 s gap
            // ignores a release in the same moment as the press.
            if(jumpsDone < 2 && (endJumpTime) > 0.02 && !isFalling) // Se foi feito menos de dois pulos, passou um tempo mínimo desde o pulo e o personagem não está caindo
            {
                rb2d.velocity = new Vector2(rb2d.velocity.x, 0);
            }
            // After one jump the release enables the second; after the second it is withdrawn, so
            // at most two jumps happen before landing.
            if(!canDoubleJump && jumpsDone == 1) // Se personagem não tiver habilidade de pulo duplo e já tiver pulado uma vez, ou seja, pulo normal;
            {
                canDoubleJump = true; // Habilitamos a opção de pulo duplo;
            }
            if(canDoubleJump && jumpsDone == 2) // Se a habilidade de pulo duplo estiver ativa e o número de pulos feitos for duplo;
            {
                isFalling = false;
                canDoubleJump = false; // Desabilita a habilidade de pulo duplo;
            } 
            if(!grounded) // Se o personagem não estiver tocando o chão;
            {
                stateMachine.ChangeState(fall); // Personagem tem seu estado alterado para 'fall' (Cair)
            }
        }

        stateMachine.Update();

        Debug.Log(stateMachine.currentState);
    }

    void FixedUpdate()
    {
        stateMachine.FixedUpdate();
    }

    /// <summary>
    /// Runs after the states' own Update so idle wins when there is no input, no jump and the hero
    /// stands on the ground.
    /// </summary>
    public void LateUpdate()
    {
        if(horzInput == 0 && horzButton == false && isJumping == false && grounded == true && isFalling == false)
        {
            stateMachine.ChangeState(idle);
        }
    }

    // -----------------------
    // Start States functions
    // -----------------------
    public float getMovementSpeed() // Function responsible to return de velocity of the player if it's moving
    {
        // Horizontal speed as a fraction of MaxAnimationSpeed; 10 units/s gives 0.5, the threshold
        // Run uses before switching to the loop animation.
        return Mathf.Abs(rb2d.velocity.x / MaxAnimationSpeed);
    }

    /// <summary>
    /// Mirrors the sprite by negating scale.x only when the facing really changes, so repeated
    /// input in one direction does not flip back and forth.
    /// </summary>
    private void flip() // Function responsible to change the sprite renderer depending on the direction of the animation
    {
        if(horzInput > 0 && flipDirection != CreatureStates.Dir.right) // E a direção definida é diferente da direita, ou seja, são valores diferentes
        {
            Vector3 scale = gameObject.transform.localScale; // Obtém a escala do objeto
            scale.x *= -1; // Ele multiplica os valores 'x' da escala para inverter o valor obtido
            gameObject.transform.localScale = scale; // Atribuimos a variável 'scale' a escala recém obtida para realizar a mudança
            flipDirection = CreatureStates.Dir.right; // Muda o estado de direção para direita;
            stateMachine.ChangeState(turn); // Chama o estado de "turn" (que é aquela animação de virar na hora que você muda de direção)
        } 
        else if (horzInput < 0 && flipDirection != CreatureStates.Dir.left) //Mesma comparação lá de cima mas agora contrária;
        {
            Vector3 scale = gameObject.transform.localScale;
            scale.x *= -1;
            gameObject.transform.localScale = scale;
            flipDirection = CreatureStates.Dir.left;
            stateMachine.ChangeState(turn);
        }
    }

    /// <summary>
    /// After a turn, waits 0.2 s so the flip animation can finish before starting the run-start
    /// clip, then re-checks that the hero is still running and not jumping.
    /// </summary>
    IEnumerator PlayRunAnimation() // Responsável por mostrar a animação de corrida personalizada;
    {
        if((stateMachine.previousState.GetType() == typeof(Turn) || animator.GetCurrentAnimatorStateInfo(0).IsName("flip"))) // Caso o estado anterior for o turn ou a animação "flip" está sendo realizada...
        {
            yield return new WaitForSeconds(0.2f); // Esperar 0.2 segundos
            if(stateMachine.currentState.GetType() == typeof(Run) && isJumping == false && animator.GetCurrentAnimatorStateInfo(0).IsName(aJump) == false && animator.GetCurrentAnimatorStateInfo(0).IsName(aHorizontalJump) == false) // Se o estado atual for o run, e não tiver sido realizada a animação "aJump"
            {
                animator.Play(aRunStart); // Execute a animação personalizada primeira de corrida
            }
        } 
        else if (stateMachine.currentState.GetType() == typeof(Run) && isJumping == false) // Se outros checks forem verdadeiros...
        {
            if(animator.GetCurrentAnimatorStateInfo(0).IsName(aJump) == false) // Primeiro check, se a animação "aJump" está sendo executada
            {
                if(animator.GetCurrentAnimatorStateInfo(0).IsName(aHorizontalJump) == false) // Segundo e último check, se a animação "aHorizontalJump" está sendo executada
                    animator.Play(aRunStart); // Executa a animação personalizada primeira de corrida
            }
        }
        StopCoroutine("PlayRunAnimation"); // Parar a coroutine;
    }

    /// <summary>
    /// Same pattern as the run routine with a 0.4 s wait after a turn before returning to the idle
    /// clip.
    /// </summary>
    IEnumerator PlayIdleAnimation() // Responsável por mostrar a animação parado personalizada;
    {
        if((stateMachine.previousState.GetType() == typeof(Turn))) // Caso o estado anterior for o turn...
        {
            yield return new WaitForSeconds(0.4f); // Esperar 0.4 segundos
            if(stateMachine.currentState.GetType() == typeof(Idle) && isJumping == false) // Se o estado atual for o idle e o personagem não estiver pulando
            {
                if(animator.GetCurrentAnimatorStateInfo(0).IsName(aJump) == false) // Primeiro check, se a animação "aJump" está sendo executada
                {
                    if(animator.GetCurrentAnimatorStateInfo(0).IsName(aHorizontalJump) == false) // Segundo e último check, se a animação "aHorizontalJump" está sendo executada
                        animator.Play(aIdle); // Executa a animação de parado
                }
            }
        } 
        else if (stateMachine.currentState.GetType() == typeof(Idle) && isJumping == false) // Se outros checks forem verdadeiros...
        {
            if(animator.GetCurrentAnimatorStateInfo(0).IsName(aJump) == false) // Primeiro check, se a animação "aJump" está sendo executada
            {
                if(animator.GetCurrentAnimatorStateInfo(0).IsName(aHorizontalJump) == false) // Segundo e último check, se a animação "aHorizontalJump" está sendo executada
                    animator.Play(aIdle); // Executa a animação de parado
            }
        }

        StopCoroutine("PlayIdleAnimation"); // Parar a coroutine;
    }
}
