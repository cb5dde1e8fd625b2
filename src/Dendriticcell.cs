/*
 * Runs the player's dendritic cell: it follows the mouse inside clamped bounds, earns one cell
 * point every cprate seconds while under 9999, and spends points on keys Z, X, C and V to summon a
 * Neutrophil, Macrophage, THcell or Bcell at its own position. Each summon has its own cooldown,
 * shown as the fill of its icon, and a cost that greys the icon while cp is short. Points, costs
 * and ready flags are static, so other classes such as Bacteria and CP read or change them
 * directly. Start resets cp, flags and costs for each new scene.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

public class Dendriticcell : Token
{
    /// <summary>
    /// Shared point pool: grows by 1 per tick here and by gaincp in Bacteria, each only while the
    /// result stays at the 9999 ceiling or below.
    /// </summary>
    public static float cp;

    /// <summary>
    /// Seconds between income ticks; set outside this class.
    /// </summary>
    public static float cprate;

    private float timeleft;

    public Image NeutrophilImage;

    public Image MacrophageImage;

    public Image THcellImage;

    public Image BcellImage;

    /// <summary>
    /// Ready flags: set once the matching cooldown fills and cleared again when that cell is
    /// summoned.
    /// </summary>
    public static bool sumNeutrophil;

    public static bool sumMacrophage;

    public static bool sumTHcell;

    public static bool sumBcell;

    /// <summary>
    /// Seconds elapsed in each cooldown, set back to 0 when that cooldown completes.
    /// </summary>
    private float tNeutrophil;

    private float tMacrophage;

    private float tTHcell;

    private float tBcell;

    public static float NeutrophilCost;

    public static float MacrophageCost;

    public static float THcellCost;

    public static float BcellCost;

    /// <summary>
    /// Cooldown lengths in seconds; each is also the divisor for its icon's fill.
    /// </summary>
    public float NeutrophilCoolTime;

    public float MacrophageCoolTime;

    public float THcellCoolTime;

    public float BcellCoolTime;

    /// <summary>
    /// Limits for the world point the cell follows.
    /// </summary>
    [SerializeField]
    private Dendriticcell.Bounds bounds;

    /// <summary>
    /// Fraction of the remaining gap closed each physics step: at 0.2 a cell 10 units away moves 2,
    /// then 1.6, then 1.28.
    /// </summary>
    [SerializeField]
    [Range(0f, 1f)]
    private float followStrength;

    private void Start()
    {
        Dendriticcell.cp = 0f;
        this.BcellImage.fillAmount = this.THcellImage.fillAmount = this.MacrophageImage.fillAmount = this.NeutrophilImage.fillAmount = 0f;
        Dendriticcell.sumBcell = Dendriticcell.sumTHcell = Dendriticcell.sumMacrophage = Dendriticcell.sumNeutrophil = false;
        // Starting each timer at its full cooldown fills every icon on the first frame, so all
        // four summons are ready at once.
        this.tNeutrophil = this.NeutrophilCoolTime;
        this.tMacrophage = this.MacrophageCoolTime;
        this.tTHcell = this.THcellCoolTime;
        this.tBcell = this.BcellCoolTime;
        if (GameController.difficulty != "Tutorial")
        {
            Dendriticcell.NeutrophilCost = 50f;
            Dendriticcell.MacrophageCost = 300f;
            Dendriticcell.THcellCost = 900f;
            Dendriticcell.BcellCost = 1200f;
        }
        else
        {
            Dendriticcell.NeutrophilCost = 10000f;
            Dendriticcell.MacrophageCost = 10000f;
            Dendriticcell.THcellCost = 10000f;
            Dendriticcell.BcellCost = 10000f;
        }
    }

    private void Update()
    {
        this.timeleft -= Time.deltaTime;
        // timeleft begins at 0, so the first point arrives on the first frame; with cprate 0.5,
        // ten seconds yield about 20 points.
        if (this.timeleft <= 0.0 && Dendriticcell.cp < 9999f)
        {
            this.timeleft = Dendriticcell.cprate;
            Dendriticcell.cp += 1f;
        }
        // While cp is below a cell's cost, its icon material's _HSLAAdjust vector lowers lightness
        // by 0.3; once affordable, the vector is zeroed.
        if (Dendriticcell.cp < Dendriticcell.NeutrophilCost)
        {
            this.NeutrophilImage.material.SetVector("_HSLAAdjust", new Vector4(0f, 0f, -0.3f, 0f));
        }
        else
        {
            this.NeutrophilImage.material.SetVector("_HSLAAdjust", new Vector4(0f, 0f, 0f, 0f));
        }
        if (Dendriticcell.cp < Dendriticcell.MacrophageCost)
        {
            this.MacrophageImage.material.SetVector("_HSLAAdjust", new Vector4(0f, 0f, -0.3f, 0f));
        }
        else
        {
            this.MacrophageImage.material.SetVector("_HSLAAdjust", new Vector4(0f, 0f, 0f, 0f));
        }
        if (Dendriticcell.cp < Dendriticcell.THcellCost)
        {
            this.THcellImage.material.SetVector("_HSLAAdjust", new Vector4(0f, 0f, -0.3f, 0f));
        }
        else
        {
            this.THcellImage.material.SetVector("_HSLAAdjust", new Vector4(0f, 0f, 0f, 0f));
        }
        if (Dendriticcell.cp < Dendriticcell.BcellCost)
        {
            this.BcellImage.material.SetVector("_HSLAAdjust", new Vector4(0f, 0f, -0.3f, 0f));
        }
        else
        {
            this.BcellImage.material.SetVector("_HSLAAdjust", new Vector4(0f, 0f, 0f, 0f));
        }
        // While not ready, elapsed time over cooldown gives the fill: 1.5 s into a 3 s cooldown
        // shows half full; reaching 1 sets the flag and zeroes the timer for the next cycle.
        if (!Dendriticcell.sumNeutrophil)
        {
            this.tNeutrophil += Time.deltaTime;
            this.NeutrophilImage.fillAmount = this.tNeutrophil / this.NeutrophilCoolTime;
            if (this.NeutrophilImage.fillAmount >= 1f)
            {
                Dendriticcell.sumNeutrophil = true;
                this.tNeutrophil = 0f;
            }
        }
        if (!Dendriticcell.sumMacrophage)
        {
            this.tMacrophage += Time.deltaTime;
            this.MacrophageImage.fillAmount = this.tMacrophage / this.MacrophageCoolTime;
            if (this.MacrophageImage.fillAmount >= 1f)
            {
                Dendriticcell.sumMacrophage = true;
                this.tMacrophage = 0f;
            }
        }
        if (!Dendriticcell.sumTHcell)
        {
            this.tTHcell += Time.deltaTime;
            this.THcellImage.fillAmount = this.tTHcell / this.THcellCoolTime;
            if (this.THcellImage.fillAmount >= 1f)
            {
                Dendriticcell.sumTHcell = true;
                this.tTHcell = 0f;
            }
        }
        if (!Dendriticcell.sumBcell)
        {
            this.tBcell += Time.deltaTime;
            this.BcellImage.fillAmount = this.tBcell / this.BcellCoolTime;
            if (this.BcellImage.fillAmount >= 1f)
            {
                Dendriticcell.sumBcell = true;
                this.tBcell = 0f;
            }
        }
        // A summon needs a fresh key press, a ready flag and enough cp; it deducts the cost,
        // restarts the cooldown by clearing the flag, and spawns the cell at this object's
        // position.
        if (Input.GetKeyDown(KeyCode.Z) && Dendriticcell.sumNeutrophil && Dendriticcell.cp >= Dendriticcell.NeutrophilCost)
        {
            SoundPlayer.instance.playSE("lanchSE");
            Dendriticcell.cp -= Dendriticcell.NeutrophilCost;
            Dendriticcell.sumNeutrophil = false;
            Neutrophil.Add(this.X, this.Y);
        }
        if (Input.GetKeyDown(KeyCode.X) && Dendriticcell.sumMacrophage && Dendriticcell.cp >= Dendriticcell.MacrophageCost)
        {
            SoundPlayer.instance.playSE("lanchSE");
            Dendriticcell.cp -= Dendriticcell.MacrophageCost;
            Dendriticcell.sumMacrophage = false;
            Macrophage.Add(this.X, this.Y);
        }
        if (Input.GetKeyDown(KeyCode.C) && Dendriticcell.sumTHcell && Dendriticcell.cp >= Dendriticcell.THcellCost)
        {
            SoundPlayer.instance.playSE("lanchSE");
            Dendriticcell.cp -= Dendriticcell.THcellCost;
            Dendriticcell.sumTHcell = false;
            THcell.Add(this.X, this.Y);
        }
        if (Input.GetKeyDown(KeyCode.V) && Dendriticcell.sumBcell && Dendriticcell.cp >= Dendriticcell.BcellCost)
        {
            SoundPlayer.instance.playSE("lanchSE");
            Dendriticcell.cp -= Dendriticcell.BcellCost;
            Dendriticcell.sumBcell = false;
            Bcell.Add(this.X, this.Y);
        }
    }

    private void FixedUpdate()
    {
        // Converts the mouse position to world space, clamps it to bounds and sets z to 0 before
        // easing toward it.
        Vector3 position = Camera.main.ScreenToWorldPoint(Input.mousePosition);
        position.x = Mathf.Clamp(position.x, this.bounds.xMin, this.bounds.xMax);
        position.y = Mathf.Clamp(position.y, this.bounds.yMin, this.bounds.yMax);
        position.z = 0f;
        // Movement stops while timeScale is 0, so the cell holds still while the game is frozen.
        if (Time.timeScale != 0f)
        {
            base.transform.position = Vector3.Lerp(base.transform.position, position, this.followStrength);
        }
    }

    /// <summary>
    /// Serializable so the four limits appear and can be edited in the Inspector field above.
    /// </summary>
    [Serializable]
    public class Bounds
    {
        public float xMin;

        public float xMax;

        public float yMin;

        public float yMax;
    }
}
