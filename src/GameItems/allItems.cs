/*
 * Defines the shared item vocabulary: enums for item categories, item identifiers, equipment
 * slots, damage and weapon kinds, interaction icons and hands. Interfaces describe what items,
 * placeable objects, interactables and inventory slots must provide, and Item returns an
 * InventoryDB_Record. A second namespace declares table-creation flags for SQLite.
 */
using SQLite4Unity3d;
using UnityEngine;

namespace GameItems
{
	public enum ItemTypes
	{
		None,
		Craft,
		Armour,
		Weapon,
		Consumable,
		Constructions,
		ThrowAble
	}

	// To avoid duplicated items id.
	public enum AllItems 
	{
		/// <summary>
		/// Negative members are set explicitly and -3 is skipped; from Plant on, values run
		/// implicitly from FoundationPoint's -1, so Plant is 0, MakeshiftStoneAxe 1, and each later
		/// member one higher up to Last.
		/// </summary>
		PaddockPoint = -8,
		StallPoint = -7,
		StairSpot = -6,
		StepsSpot = -5,
		DoorSpot = -4,
		FoundationWall = -2,
		FoundationPoint = -1,
		Plant,
		MakeshiftStoneAxe, 
		MakeshiftWoodenBow, 
		MakeshiftStonePickaxe, 
		MakeshiftStoneSpear, 
		Torch,
		FishingRod,
		Meat,
		RoastedMeat,
		Banana,
		Apple,
		Fish,
		SeaPlant,
		WhiteFlower_OLD,
		Stick,
		Rope,
		Hook,
		Log,
		Leather,
		Feather,
		Wool, 
		Stone,
		MakeshiftWoodenArrows, 
		Crystal, 
		BadWater,
		FreshWater,
		Salt,
		Claw,
		Bucket,
		SmallSteps_OLD,
		Carpet,
		Tent,
		Campfire,
		CookingPot,
		Bed,
		Coconut,
		Mushroom,
		WoodenFoundation, 
		WoodenFloor, 
		WoodenWindow, 
		WoodenWall, 
		WoodenDoorway, 
		WoodenMonopitchRoof, 
		WoodPlank, 
		Hood, 
		Armor, 
		Gloves, 
		Pants, 
		Boots, 
		SteelIngot,
		Sugar,
		ProcessedStick,
		LeatherGloves,
		LeatherPants,
		Threads,
		Cloth,
		SharpStone,
		LeatherHelmet,
		LeatherHood,
		LeatherJacket,
		WoodenDoor,
		WoodenStairs,
		StairFloor_OLD,
		Poles,
		FriedFish,
		DriedFish,
		Coffee,
		CoffeeBeans,
		Stall,
		Paddock,
		MakeshiftWoodenMace, 
		MakeshiftBoneMace,
		MakeshiftStoneMachete,
		MakeshiftMallet,
		MakeshiftStoneKnife,
		WoodenDoublepitchRoof,
		TeleportCube,
		Last
	}

	public enum EquipReference
	{
		Weapon = 0,
		Head = 1,
		Hands = 2,
		Shoes = 3,
		Chest = 4,
		Legs = 5
	}

	public enum DamageType
	{
		Null,
		Creep,
		Tree,
		Rock
	}

	public enum WeaponType
	{
		Null,
		Melee,
		Bow,
		Fishing,
		Spear,
        Torch
	}

	// PickUpIcon = 0,BoatIcon = 1,FireIcon = 2,SleepIcon = 3
	public enum IconPath
	{
		// PickUp
		PickUpIcon = 0,
		BoatIcon = 1,
        FireIcon = 2,
        SleepIcon = 3
	}

	public enum EquipHand
	{
		Right,
		Left
	}

	interface Item 
	{
		int id { get; set; }

		/// <summary>
		/// Item identity appears twice, as the int id and this AllItems value; the interface itself
		/// does not tie the two together.
		/// </summary>
		AllItems _typeItem { get; set; }

		string nameRes { get; set; }

		int count { get; set; }

		InventoryDB_Record GetRecord();
	}

	interface PlaceAble 
	{
		void Place();
	}

	interface Interactable 
	{
		GameObject icon { get; set; }

		float interactTime { get; }

        string path { get; }

        bool canInteract { get; }

        void Use();

		void DespawnIcon();

		void SpawnIcon();
	}

	interface Slot 
	{
		void InitializeSlot(int id, int count);

		void InitializeSlot(string name, int count);
	
		void Despawn();

		/// <summary>
		/// Taking the active slot by ref lets an implementation replace the caller's variable, not
		/// just change the object it refers to.
		/// </summary>
		void ChangeActive(ref BaseSlot activeSlot);

		void SetEmpty(bool state);

		void SetActive();
	}

    public delegate void DB_CoreHandler(DB_Core item);
}

namespace SQLite4Unity3d
{
    [System.Flags]
    public enum CreateFlags
    {
        /// <summary>
        /// Each option is its own bit, so options combine with bitwise OR; AllImplicit is
        /// ImplicitPK | ImplicitIndex (0x001 | 0x002 = 0x003), and adding AutoIncPK gives 0x007.
        /// </summary>
        None = 0x000,
        ImplicitPK = 0x001, // primary key on the property named Id
        ImplicitIndex = 0x002, // index for all properties ending in Id
        AllImplicit = 0x003, // do both above

        AutoIncPK = 0x004 // force autoincrement on implcit PK
    }
}
