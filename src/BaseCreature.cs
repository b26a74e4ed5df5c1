/*
 * Editor-created creature asset holding primary attributes, utility, offensive and defensive
 * stats, movement and knockback settings, and hit-flash timing, plus a per-instance id.
 */
using UnityEngine;


[CreateAssetMenu(fileName = "New Creature", menuName = "Database/Creature/Generic")]
public class BaseCreature : ScriptableObject
{
	/// <summary>
	/// Private and not marked for serialization, so the asset never saves this value, and a fresh
	/// GUID is made each time the object is created or loaded.
	/// </summary>
	private string id = System.Guid.NewGuid().ToString();

	[Header("Primary Attributes")]
	public new string name;
	public float stamina;
	public float strength;
	public float intellect;
	public float agility;

	[Header("Utility")]
	public float HP;
	public float HPRegeneration;
	public float mana;
	public float manaRegeneration;
	public float moveSpeed;

	[Header("Offensive")]
	public float attackDamage;
  public float magicDamage;
  public float critical;

	[Header("Defensive")]
	public float armor;
  public float block;

	[Header("Movement")]
	public bool imobile;
	public float hitTime;
	/// <summary>
	/// Both arrays default to three entries.
	/// </summary>
	public Vector2[] attackKnockbackForces = new Vector2[3]{new Vector2(0.12f, 1f),new Vector2(0.8f, 1f), new Vector2(0.5f, 1f)};
	public float[] knockbackTime = new float[3]{0.2f, 0.2f, 0.2f};

	[Header("Flash")]
	public Material flashMaterial;
	public float flashTimes = 5;
	public float timeToFlash = .1f;
	public float timeToDefaultMaterial = .1f;

	public string getID() {
		return id;
	}

}
