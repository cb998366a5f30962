/*
 * Dresses a character model from three indices that Awake copies from
 * RunnerGameManager.modelConfiguration: config[0] chooses the shoes, config[1] the hat and
 * config[2] the shirt. Start calls ConfigureClothes. It first resets every piece to the default
 * outfit, then applies each index through its own switch, which shows or hides child objects and
 * swaps textures on the shared materials. Hat choices also move animator layer 3 between its
 * hat-on and hat-off states.
 */
using UnityEngine;

public class ClothConfiguration : MonoBehaviour 
{
	public GameObject glasses;

	public GameObject  shoes;
	public Texture[] shoesTextures;
	
	public GameObject[] hats;
	public Texture[] hatsTextures;
	
	public GameObject shirt;
	public Texture[] shirtsTextures;
	
	public GameObject pants;
	public GameObject hair;
	public GameObject slippers;
	public GameObject rollerSkate;
	public GameObject rollerWheels;
	public GameObject wheels;
	public GameObject whiteSneakers;
	public GameObject tie;

	public Material hatsMaterial;
	public Material shirtMaterial;
	public Material shoesMaterial;
	public Material glassesMaterial;
	
	/// <summary>
	/// The valid ranges are 0–5 for shoes, 7–15 for hats and 17–21 for shirts. Any other value
	/// falls to the default branch of its switch.
	/// </summary>
	public int[] config = new int[3];

	Animator anim;

	// Use this for initialization
	void Awake ()
	{
		config[0] = RunnerGameManager.modelConfiguration[0];
		config[1] = RunnerGameManager.modelConfiguration[1];
		config[2] = RunnerGameManager.modelConfiguration[2];

		anim = GetComponent<Animator>();
	}

	/// <summary>
	/// Resets the base outfit so that ConfigureClothes can run again without items from an earlier
	/// choice staying visible.
	/// </summary>
	public void SetClothesToDefault()
	{
		shoes.SetActive(true);
		hair.SetActive(true);
		pants.SetActive(true);
		shirt.SetActive(true);
		
		glasses.SetActive(false);
		rollerSkate.SetActive(false);
		rollerWheels.SetActive(false);
		slippers.SetActive(false);
		tie.SetActive(false);
		wheels.SetActive(false);
		whiteSneakers.SetActive(false);
		
		for(int i =0; i<hats.Length; i++)
		{
			hats[i].SetActive(false); 
		}
	}
	public void ConfigureClothes()
	{
		SetClothesToDefault();

		// Cases 2 and 3 leave the texture of shoesMaterial unchanged, so it keeps whatever an
		// earlier call set. Because index 5 is read, shoesTextures needs at least six entries.
		switch(config[0])
		{
			case 0:
				shoesMaterial.mainTexture = shoesTextures[0];
				break;
			case 1:
				shoes.SetActive(false);
				shoesMaterial.mainTexture = shoesTextures[1];
				whiteSneakers.SetActive(true);
				break;
			case 2:
				shoes.SetActive(false);
				slippers.SetActive(true);
				break;
			case 3:
				shoes.SetActive(false);
				rollerSkate.SetActive(true);
				rollerWheels.SetActive(true);
				break;
			case 4:
				shoes.SetActive(false);
				whiteSneakers.SetActive(true);
				shoesMaterial.mainTexture = shoesTextures[4];
				wheels.SetActive(true);
				break;
			case 5:
				shoes.SetActive(false);
				whiteSneakers.SetActive(true);
				shoesMaterial.mainTexture = shoesTextures[5];
				break;
			default:
				shoesMaterial.mainTexture = shoesTextures[0];
				break;
		}
		
		// Values 7–15 map to hats and hatsTextures index value - 7, so both arrays need nine
		// entries. For example, 10 shows hats[3] and also the glasses.
		switch(config[1])
		{
			case 7:
				hats[0].SetActive(true);
				hatsMaterial.mainTexture = hatsTextures[0];

				// If layer 3 currently shows HatOff, HatTrigger brings the hat back on. Cases 9,
				// 14 and 15 skip this step and hide the hair instead.
				AnimatorStateInfo info7 = anim.GetCurrentAnimatorStateInfo(3);
				if(info7.IsName("HatOff"))
				{
					anim.SetTrigger("HatTrigger");
				}

				break;
			case 8:
				hats[1].SetActive(true);
				hatsMaterial.mainTexture = hatsTextures[1];

				AnimatorStateInfo info8 = anim.GetCurrentAnimatorStateInfo(3);
				if(info8.IsName("HatOff"))
				{
					anim.SetTrigger("HatTrigger");
				}
				break;
			case 9:
				hats[2].SetActive(true);
				hatsMaterial.mainTexture = hatsTextures[2];
				hair.SetActive(false);
				break;
			case 10:
				hats[3].SetActive(true);
				hatsMaterial.mainTexture = hatsTextures[3];

				AnimatorStateInfo info10 = anim.GetCurrentAnimatorStateInfo(3);
				if(info10.IsName("HatOff"))
				{
					anim.SetTrigger("HatTrigger");
				}

				glasses.SetActive(true);
				break;
			case 11:
				hats[4].SetActive(true);
				hatsMaterial.mainTexture = hatsTextures[4];

				AnimatorStateInfo info11 = anim.GetCurrentAnimatorStateInfo(3);
				if(info11.IsName("HatOff"))
				{
					anim.SetTrigger("HatTrigger");
				}
				break;
			case 12:
				hats[5].SetActive(true);
				hatsMaterial.mainTexture = hatsTextures[5];

				AnimatorStateInfo info12 = anim.GetCurrentAnimatorStateInfo(3);
				if(info12.IsName("HatOff"))
				{
					anim.SetTrigger("HatTrigger");
				}
				break;
			case 13:
				hats[6].SetActive(true);
				hatsMaterial.mainTexture = hatsTextures[6];

				AnimatorStateInfo info13 = anim.GetCurrentAnimatorStateInfo(3);
				if(info13.IsName("HatOff"))
				{
					anim.SetTrigger("HatTrigger");
				}
				break;
			case 14:
				hats[7].SetActive(true);
				hair.SetActive(false);
				hatsMaterial.mainTexture = hatsTextures[7];
 				break;
			case 15:
				hats[8].SetActive(true);
				hatsMaterial.mainTexture = hatsTextures[8];
				hair.SetActive(false);
				break;
			default:
				// With no hat chosen, the HatOff trigger fires only while layer 3 shows HatOn, so
				// the trigger isn't queued again.
				AnimatorStateInfo infoDefault = anim.GetCurrentAnimatorStateInfo(3);
				if(infoDefault.IsName("HatOn"))
				{
					anim.SetTrigger("HatOff");
				}
				break;
		}
		
		// Values 17–21 pick shirtsTextures[1] to [5], and anything else picks [0], so the array
		// needs six entries. For example, config {3, 9, 19} gives roller skates with wheels,
		// hats[2] with the hair hidden, and shirt texture 3 with the tie.
		switch(config[2])
		{
			case 17:
				shirtMaterial.mainTexture = shirtsTextures[1];
				break;
			case 18:
				shirtMaterial.mainTexture = shirtsTextures[2];
				break;
			case 19:
				shirtMaterial.mainTexture = shirtsTextures[3];
				tie.SetActive(true);
				break;
			case 20:
				shirtMaterial.mainTexture = shirtsTextures[4];
				break;
			case 21:
				shirtMaterial.mainTexture = shirtsTextures[5];
				break;
			default:
				shirtMaterial.mainTexture = shirtsTextures[0];
				break;
		}

	}

	/// <summary>
	/// Start runs after Awake, so config and anim are already set when the outfit is applied.
	/// </summary>
	void Start ()
	{
		ConfigureClothes();
	}
}
