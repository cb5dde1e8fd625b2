/*
 * Drives each bacterium: it drifts at speed 1 in a random direction, nudges its velocity at
 * intervals, and may split while it touches no other bacterium and the population is below
 * maxbacteria. Contact with a Macrophage or a ToxinParticle kills it and pays gaincp into the
 * shared Dendriticcell.cp pool. An AntibodyParticle instead moves it to the Antibodied layer,
 * which ends nudging and splitting. The static divisionrate, maxbacteria and gaincp are shared by
 * every bacterium and are set outside this class.
 */
using UnityEngine;

public class Bacteria : Token
{
    public static Bacteria Add(float x, float y)
    {
        _prefab = Token.GetPrefab(_prefab, "Bacteria");
        return Token.CreateInstance2<Bacteria>(_prefab, x, y, 0f, 0f);
    }

    private void Start()
    {
        float direction = UnityEngine.Random.Range(0, 359);
        this.SetVelocity(direction, 1f);
    }

    private void FixedUpdate()
    {
        // Everything below is skipped once an antibody has hit this bacterium, so antibodied
        // bacteria neither jitter nor divide.
        if (base.gameObject.layer != LayerMask.NameToLayer("Antibodied"))
        {
            this.vibtimeleft -= UnityEngine.Time.deltaTime;
            if (this.vibtimeleft <= 0.0)
            {
                this.vibtimeleft = this.vibspan;
                // Each axis gets a random nudge between -0.2 and +0.2; the sprite turns to face
                // its heading only when speed exceeds 1.
                this.SetVelocityXY(this.VX + (UnityEngine.Random.Range(0f, 2f) - 1f) * 0.2f, this.VY + (UnityEngine.Random.Range(0f, 2f) - 1f) * 0.2f);
                if (this.Speed > 1f)
                {
                    this.Angle = this.Direction;
                }
            }
            this.dividetimeleft -= UnityEngine.Time.deltaTime;
            // Division needs an expired timer, no touching bacteria, and fewer than maxbacteria
            // alive. That count includes this one.
            if (this.dividetimeleft <= 0.0 && this.candivide && UnityEngine.GameObject.FindGameObjectsWithTag("Bacteria").Length < Bacteria.maxbacteria)
            {
                // The timer resets whether or not the roll succeeds, so a failed roll waits a full
                // divspan again.
                this.dividetimeleft = this.divspan;
                // The integer Range returns 0 to 98, so with divisionrate 30 the 31 values 0 to 30
                // pass, about a 31% chance per attempt.
                if (UnityEngine.Random.Range(0, 99) <= Bacteria.divisionrate)
                {
                    Bacteria.Add(this.X, this.Y);
                }
            }
        }
    }

    private void OnCollisionEnter2D(Collision2D collision)
    {
        if (collision.gameObject.tag == "Bacteria")
        {
            this.candivide = false;
        }
        if (collision.gameObject.tag == "Macrophage")
        {
            this.Destroy();
        }
    }

    private void OnCollisionStay2D(Collision2D collision)
    {
        if (collision.gameObject.tag == "Bacteria")
        {
            this.candivide = false;
        }
    }

    private void OnTriggerEnter2D(Collider2D collision)
    {
        if (collision.gameObject.tag == "ToxinParticle")
        {
            this.Destroy();
        }
        if (collision.gameObject.tag == "AntibodyParticle")
        {
            // Antibodied bacteria become light, stop rotating, and get a point effector with
            // negative force that acts only on other Antibodied bodies, pulling marked bacteria
            // together into clumps.
            base.gameObject.layer = LayerMask.NameToLayer("Antibodied");
            base.GetComponent<Rigidbody2D>().mass = 0.01f;
            base.GetComponent<Rigidbody2D>().constraints = RigidbodyConstraints2D.FreezeRotation;
            base.GetComponent<PointEffector2D>().forceMagnitude = -0.5f;
            base.GetComponent<PointEffector2D>().colliderMask = 1 << LayerMask.NameToLayer("Antibodied");
            this.SetColor(0f, 0.7f, 1f);
        }
    }

    private void OnCollisionExit2D(Collision2D collision)
    {
        if (collision.gameObject.tag == "Bacteria")
        {
            this.candivide = true;
        }
    }

    private void Destroy()
    {
        SoundPlayer.instance.playSE("bacteriadestroySE");
        DestroyParticle.Add(this.X, this.Y);
        // The reward is skipped entirely when it would lift cp above 9999, the same ceiling
        // Dendriticcell's own income stops at.
        if (Dendriticcell.cp + Bacteria.gaincp <= 9999f)
        {
            Dendriticcell.cp += Bacteria.gaincp;
        }
        this.DestroyObj();
    }

    private float vibtimeleft;

    private float dividetimeleft;

    public bool candivide = true;

    public static float divisionrate;

    public static float maxbacteria;

    public float vibspan;

    public float divspan;

    public static float gaincp;

    private static GameObject _prefab;
}
