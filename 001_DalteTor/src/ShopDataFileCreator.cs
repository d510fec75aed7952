/*
 * Builds the shop catalogue in code and writes it to ShopData.bytes when the component's Start
 * runs. Start fills three lists of Item records (themes, venues and clothes), then writes each
 * list as an int count followed by its records. Each record holds ID, name, description, equipped
 * flag and price. That order matches what Shop.Load reads: themes, then environments, then
 * costumes, with fields in the order of ShopDataTheme, ShopDataEnvironment and ShopDataCostume.
 * Any change to list or field order here needs the same change in those loaders, or every later
 * read is misaligned.
 */
using System.Collections.Generic;
using System.IO;
using UnityEngine;

public class ShopDataFileCreator : MonoBehaviour
{

	/// <summary>
	/// Set in Start just before writing. The path is relative, so it resolves against the process
	/// working directory; in the Unity editor that is the project folder.
	/// </summary>
	private string savePath;
	/// <summary>
	/// One field per catalogue entry. Start fills each one and adds it to a list, and its place in
	/// that list is its place in the saved file.
	/// </summary>
	private Item themeDefault = new Item();
	private Item themeRetro = new Item();
	private Item themeDisco = new Item();
	private Item themeStreet = new Item();
	private Item themeDubFX = new Item();
	
	private Item venueDefault = new Item();
	private Item venueRetro = new Item();
	private Item venueDisco = new Item();
	private Item venueStreet = new Item();
	private Item venueDubFX = new Item();
	
	private Item clothesDefault1 = new Item();
	private Item clothesDefault2 = new Item();
	private Item clothesDefault3 = new Item();
	private Item clothesDefault4 = new Item();
	
	private Item clothesRetro1 = new Item();
	private Item clothesRetro2 = new Item();
	private Item clothesRetro3 = new Item();
	private Item clothesRetro4 = new Item();
	
	private Item clothesDisco1 = new Item();
	private Item clothesDisco2 = new Item();
	private Item clothesDisco3 = new Item();
	private Item clothesDisco4 = new Item();
	
	private Item clothesStreet1 = new Item();
	private Item clothesStreet2 = new Item();
	private Item clothesStreet3 = new Item();
	private Item clothesStreet4 = new Item();
	
	private Item clothesDub1 = new Item();
	
	
	
	/// <summary>
	/// Written in this order: themes, venues, clothes. After Start the counts are 5, 5 and 17.
	/// </summary>
	private List<Item> themes = new List<Item>();
	private List<Item> venues = new List<Item>();
	private List<Item> clothes = new List<Item>();

	/// <summary>
	/// Unity calls Start once per component instance. The lists start empty and only Start adds to
	/// them, so each run writes exactly these entries.
	/// </summary>
	void Start()
	{
		//Themes
		themeDefault.ID = "themeDefault";
		themeDefault.Name = "Gym Character";
		themeDefault.Description = "Unlocked from the beginning, Max DB will fight your corner! Keeping fitness simple.";
		// Among the themes only this default entry starts equipped.
		themeDefault.IsEquipped = true;
		// Theme prices rise 0, 250, 500, 750, 1000 in list order.
		themeDefault.Price = 0;
		themes.Add(themeDefault);
		
        themeRetro.ID = "themeRetro";
		themeRetro.Name = "Raver Character";
		themeRetro.Description = "This party animal comes blazing with some of the brightest costumes around. Who's ready for a real rager?!";
		themeRetro.IsEquipped = false;
		themeRetro.Price = 250;
		themes.Add(themeRetro);
		
        themeDisco.ID = "themeDisco";
		themeDisco.Name = "Retro Character";
		themeDisco.Description = "Disco Ste, boxing free! Fitness lady! <Insert 70's reference here>";
		themeDisco.IsEquipped = false;
		themeDisco.Price = 500;
		themes.Add(themeDisco);
		
        themeStreet.ID = "themeStreet";
		themeStreet.Name = "Street Character";
		themeStreet.Description = "Raised on the mean streets, Razor's ready for some serious action.";
		themeStreet.IsEquipped = false;
		themeStreet.Price = 750;
		themes.Add(themeStreet);
		
        themeDubFX.ID = "themeDubFX";
		themeDubFX.Name = "DubFX";
		themeDubFX.Description = "He's already made it, woah!";
		themeDubFX.IsEquipped = false;
		themeDubFX.Price = 1000;
		themes.Add(themeDubFX);

		
		
		//Venues
		venueDefault.ID = "venueDefault";
		venueDefault.Name = "The Arena";
		venueDefault.Description = "Fight in front of a huge crowd, and be the envy of people without this game.";
		// Only the default venue starts equipped and free. The next three venues each cost 750 and
		// the last costs 1000.
		venueDefault.IsEquipped = true;
		venueDefault.Price = 0;
		venues.Add(venueDefault);
		
        venueRetro.ID = "venueRetro";
		venueRetro.Name = "Night Club";
		// Descriptions are written as they are. BinaryWriter stores each string as UTF-8 with a
		// length prefix, so no fixed size limit applies.
		venueRetro.Description = "Nightclubs, the perfect venue for working out. Also unlocks: Hands Up by Toastie Taylor, Intentions & Step On My Trip by DubFX";
		venueRetro.IsEquipped = false;
		venueRetro.Price = 750;
		venues.Add(venueRetro);
		
        venueDisco.ID = "venueDisco";
		venueDisco.Name = "Disco Gym";
		venueDisco.Description = "Light up the gym with Disco furnishings! Also unlocks: Stars by Toastie Taylor, Future & Fly With Me by DubFX";
		venueDisco.IsEquipped = false;
		venueDisco.Price = 750;
		venues.Add(venueDisco);
		
        venueStreet.ID = "venueStreet";
		venueStreet.Name = "The Street";
		venueStreet.Description = "WARNING: Not for the faint of heart! Also unlocks: Speed of Light by Toastie Taylor, Society Gates & Love Someone by DubFX";
		venueStreet.IsEquipped = false;
		venueStreet.Price = 750;
		venues.Add(venueStreet);
		
        venueDubFX.ID = "venueDubFX";
		venueDubFX.Name = "Festival Ground";
		venueDubFX.Description = "Ever wanted to headline a festival? Also unlocks Sooth Your Pain, Rude Boy & The Rain Is Gone by DubFX";
		venueDubFX.IsEquipped = false;
		venueDubFX.Price = 1000;
		venues.Add(venueDubFX);
		
		
		//Costumes
		
		
		clothesDefault1.ID = "clothesDefault1";
		// Clothes are grouped per character: four variants for each of the first four themes and
		// one for the last, 4+4+4+4+1 = 17 entries.
		clothesDefault1.Name = "Gym Default Variation";
		clothesDefault1.Description = "Pre-Unlocked for your character. Don't want him naked now!";
		// The first variant of each group starts equipped at price 0, so five of the 17 clothes
		// are equipped.
		clothesDefault1.IsEquipped = true;
		clothesDefault1.Price = 0;
		clothes.Add(clothesDefault1);
		
		clothesDefault2.ID = "clothesDefault2";
		clothesDefault2.Name = "Gym Variation 2";
		clothesDefault2.Description = "A new change of clothes for the Gym character.";
		clothesDefault2.IsEquipped = false;
		clothesDefault2.Price = 100;
		// In each four-variant group, variants 2 and 3 cost 100 and variant 4 costs 150.
		clothes.Add(clothesDefault2);
		
		clothesDefault3.ID = "clothesDefault3";
		clothesDefault3.Name = "Gym Variation 3";
		clothesDefault3.Description = "A new change of clothes for the Gym character.";
		clothesDefault3.IsEquipped = false;
		clothesDefault3.Price = 100;
		clothes.Add(clothesDefault3);
		
		clothesDefault4.ID = "clothesDefault4";
		clothesDefault4.Name = "Gym Variation 4";
		clothesDefault4.Description = "A new change of clothes for the Gym character.";
		clothesDefault4.IsEquipped = false;
		clothesDefault4.Price = 150;
		clothes.Add(clothesDefault4);
		
		
		
		clothesRetro1.ID = "clothesRetro1";
		clothesRetro1.Name = "Raver Default Variation";
		clothesRetro1.Description = "Pre-Unlocked for your character. Don't want him naked now!";
		clothesRetro1.IsEquipped = true;
		clothesRetro1.Price = 0;
		clothes.Add(clothesRetro1);
		
		clothesRetro2.ID = "clothesRetro2";
		clothesRetro2.Name = "Raver Variation 2";
		clothesRetro2.Description = "A new outfit for the Rave character.";
		clothesRetro2.IsEquipped = false;
		clothesRetro2.Price = 100;
		clothes.Add(clothesRetro2);
		
		clothesRetro3.ID = "clothesRetro3";
		clothesRetro3.Name = "Raver Variation 3";
		clothesRetro3.Description = "A new outfit for the Rave character.";
		clothesRetro3.IsEquipped = false;
		clothesRetro3.Price = 100;
		clothes.Add(clothesRetro3);
		
		clothesRetro4.ID = "clothesRetro4";
		clothesRetro4.Name = "Raver Variation 4";
		clothesRetro4.Description = "A new outfit for the Rave character.";
		clothesRetro4.IsEquipped = false;
		clothesRetro4.Price = 150;
		clothes.Add(clothesRetro4);
		
        clothesDisco1.ID = "clothesDisco1";
		clothesDisco1.Name = "Retro Default Variation";
		clothesDisco1.Description = "Pre-Unlocked for your character. Don't want him naked now!";
		clothesDisco1.IsEquipped = true;
		clothesDisco1.Price = 0;
		clothes.Add(clothesDisco1);
		
		clothesDisco2.ID = "clothesDisco2";
		clothesDisco2.Name = "Retro Variation 2";
		clothesDisco2.Description = "New gear for the Retro character to show off in.";
		clothesDisco2.IsEquipped = false;
		clothesDisco2.Price = 100;
		clothes.Add(clothesDisco2);
		
		clothesDisco3.ID = "clothesDisco3";
		clothesDisco3.Name = "Retro Variation 3";
		clothesDisco3.Description = "New gear for the Retro character to show off in.";
		clothesDisco3.IsEquipped = false;
		clothesDisco3.Price = 100;
		clothes.Add(clothesDisco3);
		
		clothesDisco4.ID = "clothesDisco4";
		clothesDisco4.Name = "Retro Variation 4";
		clothesDisco4.Description = "New gear for the Retro character to show off in.";
		clothesDisco4.IsEquipped = false;
		clothesDisco4.Price = 150;
		clothes.Add(clothesDisco4);
		
        clothesStreet1.ID = "clothesStreet1";
		clothesStreet1.Name = "Street Default Variation";
		clothesStreet1.Description = "Pre-Unlocked for your character. Don't want him naked now!";
		clothesStreet1.IsEquipped = true;
		clothesStreet1.Price = 0;
		clothes.Add(clothesStreet1);
		
		clothesStreet2.ID = "clothesStreet2";
		clothesStreet2.Name = "Street Variation 2";
		clothesStreet2.Description = "A new set of threads for the Street character.";
		clothesStreet2.IsEquipped = false;
		clothesStreet2.Price = 100;
		clothes.Add(clothesStreet2);
		
		clothesStreet3.ID = "clothesStreet3";
		clothesStreet3.Name = "Street Variation 3";
		clothesStreet3.Description = "A new set of threads for the Street character.";
		clothesStreet3.IsEquipped = false;
		clothesStreet3.Price = 100;
		clothes.Add(clothesStreet3);
		
		clothesStreet4.ID = "clothesStreet4";
		clothesStreet4.Name = "Street Variation 4";
		clothesStreet4.Description = "A new set of threads for the Street character.";
		clothesStreet4.IsEquipped = false;
		clothesStreet4.Price = 150;
		clothes.Add(clothesStreet4);
		
        clothesDub1.ID = "clothesDub1";
		clothesDub1.Name = "DubFX Default Variation";
		clothesDub1.Description = "Dub FX comes with a set of threads pre-unlocked.";
		clothesDub1.IsEquipped = true;
		clothesDub1.Price = 0;
		// The last group has a single entry, so a reader that assumed four clothes per theme would
		// misplace this record.
		clothes.Add(clothesDub1);
		
		
		
		
		
		
		
        Debug.Log("about to save path");
        savePath = "Assets/Data/Resources";

        // Directory.CreateDirectory also creates any missing parent folders, so Assets/Data is
        // made too if absent.
        if (!Directory.Exists(savePath))
        {
         	Directory.CreateDirectory(savePath);   
        }
		 
        // FileMode.Create truncates an existing ShopData.bytes, so each run replaces the whole
        // catalogue. Unity treats .bytes files under a Resources folder as binary TextAsset data.
        using (FileStream fileStream = new FileStream(string.Format("{0}/ShopData.bytes", savePath), FileMode.Create, FileAccess.Write))
        {
			 
            // Disposing the writer flushes it; the outer using then disposes the FileStream.
            using (BinaryWriter writer = new BinaryWriter(fileStream))
            {
				// The theme count, 5, goes first as a 4-byte int, which is the first value
				// Shop.Load reads.
				writer.Write(themes.Count);
				
				//save Themes
				foreach (Item item in themes)
				{
					// ShopDataTheme.Load reads these back as three strings, a bool and an int, so
					// the Item fields must be written in those forms and in this order. A null
					// string would throw here.
					writer.Write(item.ID);
					writer.Write(item.Name);
					writer.Write(item.Description);
					writer.Write(item.IsEquipped);
					writer.Write(item.Price);
				}
				
				// The venue count follows the last theme record directly, with no separator, so
				// each record must be exactly the size the loader expects.
				writer.Write(venues.Count);
				
				
				//save Venues
				foreach (Item item in venues)
				{
					// Read back by ShopDataEnvironment.Load, field by field in this order.
					writer.Write(item.ID);
					writer.Write(item.Name);
					writer.Write(item.Description);
					writer.Write(item.IsEquipped);
					writer.Write(item.Price);
				}
				
				// 17 costume records follow this count, each read by ShopDataCostume.Load.
				writer.Write(clothes.Count);
				
				//save Costumes
				foreach (Item item in clothes)
				{
					writer.Write(item.ID);
					writer.Write(item.Name);
					writer.Write(item.Description);
					writer.Write(item.IsEquipped);
					writer.Write(item.Price);
				}
            }
        }
		
	}
}
