/*
 * Developer console drawn with IMGUI: when hidden it shows only a small CONSOLE button, and when
 * visible a full-screen panel. The panel draws a fixed main-settings column on the left and a
 * right-hand column picked by mCurrentMenu. Visibility, the shop flag, the points text and the
 * chosen submenu are written to PlayerPrefs whenever they change and read back in Awake, so the
 * console reopens as it was left. print keeps a scrolling log of 27 lines, joined into one string
 * that the store test menu displays.
 */
using UnityEngine;
using System;

public delegate void Callback();

/// <summary>
/// Stored as ints under "consoleCustomMenuState", so reordering these values changes what saved
/// numbers mean.
/// </summary>
public enum CustomMenuState
{
	mainmenu,
	magicplay,
	storetest,
};

/// <summary>
/// Konsola deweloperska. Przechowuje i wyswietla zawartosc konsoli.
/// Pozwala na: reset zapisu; ustawienie sklepu i punktow; ustawienie widocznosci konsoli.
/// </summary>
public class id_console : MonoBehaviour
{	
	/// <summary>
	/// The instance.
	/// </summary>
	static public id_console	instance;
	
	/// <summary>
	/// The picked aspect.
	/// </summary>
	public double			mPickedAspect;
	
	/// <summary>
	/// The visible.
	/// </summary>
	public int			mVisible;
	
	/// <summary>
	/// The margin.
	/// </summary>
	private int			mMargin = 10;
	
	/// <summary>
	/// The current menu.
	/// </summary>
	private CustomMenuState	mCurrentMenu;
	
	/// <summary>
	/// The is real shop.
	/// </summary>
	public bool			mIsRealShop	= true;
	
	/// <summary>
	/// The points.
	/// </summary>
	public string 		mPoints = "1000000";
	
	/// <summary>
	/// Init this instance.
	/// </summary>
	void Awake()
	{			
		// Static reference is overwritten by whichever console instance wakes last.
		instance = this;
		mCurrentMenu = CustomMenuState.mainmenu;
		
		// On first run the defaults apply: points "1000000", shop flag 0, hidden, main menu.
		mPoints = PlayerPrefs.GetString("consolePoints","1000000");
		
		// The true initializer on mIsRealShop is always replaced here; with no saved key the flag
		// becomes false.
		int	aIsRealShop = PlayerPrefs.GetInt ("consoleIsRealShop",0);
		mVisible = PlayerPrefs.GetInt ("consoleVisible",0);
		mCurrentMenu = (CustomMenuState)PlayerPrefs.GetInt ("consoleCustomMenuState",(int)CustomMenuState.mainmenu);
		
		if (aIsRealShop == 1)
			mIsRealShop = true;
		else
			mIsRealShop = false;
		
		// Unused slots stay null and contribute nothing but a newline to terminalLines.
		lines = new string[27];
	}
	/// <summary>
	/// Count of filled log slots; it stops at lines.Length once the log is full.
	/// </summary>
	int iLine;
	/// <summary>
	/// The lines.
	/// </summary>
	string[] lines;
	/// <summary>
	/// The terminal lines.
	/// </summary>
	string terminalLines;
	/// <summary>
	/// Dodaje nowa linijke.
	/// </summary>
	public void print(string aLine)
	{
		// When full, every entry moves up one, the oldest is dropped and the new line takes the
		// last slot; the 28th call drops the first line.
		if (iLine >= lines.Length)
		{
			for (int i = 0; i < lines.Length-1; i++)
				lines[i] = lines[i+1];
			
			lines[lines.Length-1] = aLine;
		}else
			lines[iLine++] = aLine;
		
		// Rebuilt completely on each call, with each entry prefixed by "\n", so the text begins
		// with a newline.
		terminalLines = string.Empty; // Reset this string
		for (int i=0; i < lines.Length; i++)
			terminalLines += "\n" + lines[i];
	}
	

	/// <summary>
	/// The wallpaper.
	/// </summary>
	public Texture wallpaper;
	
	/// <summary>
	/// Draws the id_ Console panel.
	/// </summary>
	void displayid_ConsolePanel()
	{
		
		// Drawn first so the box and all controls appear on top of the wallpaper.
		GUI.DrawTexture(new Rect(0,0,Screen.width,Screen.height),wallpaper);
		
		GUI.color = Color.white;	
		GUI.Box(new Rect(0,0,Screen.width,Screen.height),"id_console v.1.0");
		
		// Draw main settings
		MainSettings();
		
		// Draw custom settings
		switch(mCurrentMenu)
		{
		case CustomMenuState.mainmenu:
			{
				CustomSettings();
				break;
			}
		case CustomMenuState.magicplay:
			{
				MagicPlayMenu();
				break;
			}
		case CustomMenuState.storetest:
			{
				StoreTestMenu();
				break;
			}
		// An unexpected saved menu value falls back to the main custom settings.
		default:
			{
				CustomSettings();
				break;
			}
		}
	}
	
	/// <summary>
	/// Draws the main settings.
	/// </summary>
	void MainSettings()
	{
		GUI.color = Color.white;	
		
		// BOXES
		Rect	mainBox = new Rect(mMargin,mMargin + 20, 300, Screen.height - 2*mMargin - 20);
			// Each box is placed from the previous one, so changing a height shifts everything
			// below; with mMargin 10, mBox sits at y 70, exitBox at 160, storeBox at 210 and
			// moneyBox at 320.
			Rect mBox		= new Rect(mainBox.x  + mMargin, mainBox.y + 4*mMargin, mainBox.width - 2*mMargin, 80);
			Rect inRect		= new Rect(mBox.x  + mMargin, mBox.y + 20, 1000, 20);
			Rect inRect2    = new Rect(mBox.x  + mMargin, inRect.y+inRect.height, 1000, 20);
			
			Rect exitBox = new Rect(mBox.x , mBox.y + mBox.height + mMargin, mBox.width, 40);
				
				
			// Anchored to the bottom of mainBox, independent of the stacked boxes above.
			Rect resetBox = new Rect( mainBox.x + mMargin, mainBox.y + mainBox.height - mMargin - 40, mainBox.width - 2*mMargin, 40);
			
			Rect storeBox = new Rect(exitBox.x, exitBox.y + exitBox.height + mMargin, exitBox.width, 100);
				Rect realShopText = new Rect(storeBox.x + mMargin, storeBox.y + 2*mMargin, storeBox.width, 20);
				Rect buyAllButton = new Rect(realShopText.x, realShopText.y + realShopText.height + mMargin, realShopText.width/2 - 2*mMargin, 40);
				Rect resetAllButton = new Rect(realShopText.x + realShopText.width/2, realShopText.y + realShopText.height + mMargin, realShopText.width/2 - 2*mMargin, 40);
	
			Rect moneyBox = new Rect(storeBox.x, storeBox.y + storeBox.height + mMargin, storeBox.width, 80);
				Rect setPointsButton = new Rect(moneyBox.x + mMargin,moneyBox.y + 2*mMargin,100,40);
				Rect pointsInput = new Rect(setPointsButton.x+setPointsButton.width+mMargin,setPointsButton.y,moneyBox.width - setPointsButton.width - 3*mMargin,setPointsButton.height);
	
	
	
		GUI.Box(mainBox, "Main settings" );
		
			GUI.Box(mBox, "Basic information");
				GUI.Label( new Rect(inRect.x,inRect.y, inRect.width, inRect.height),"Resolution: "+Screen.width+"x"+Screen.height);
				GUI.Label( new Rect(inRect2.x,inRect2.y, inRect2.width, inRect2.height),"Picked aspect: "+mPickedAspect);
				
				// Hiding is saved at once, so the console stays closed on the next launch.
				if (GUI.Button(exitBox, "EXIT CONSOLE"))
				{
					mVisible = 0;
					PlayerPrefs.SetInt ("consoleVisible",mVisible);
				}
				
			GUI.Box(storeBox, "Store settings");
				bool value = GUI.Toggle(realShopText, mIsRealShop, "Use real store");
				// PlayerPrefs is written only when the toggle actually changes, not on every OnGUI
				// pass.
				if (value != mIsRealShop)
				{
					mIsRealShop = value;
					if (value == true)
						PlayerPrefs.SetInt("consoleIsRealShop",1);
					else
						PlayerPrefs.SetInt("consoleIsRealShop",0);
				}
					
				
				if (GUI.Button(buyAllButton, "Buy all"))
				{
					BuyAll();
				}
				
				if (GUI.Button(resetAllButton, "Reset all"))
				{
					ResetAll();
				}
			
			GUI.Box(moneyBox, "Money/Points");
				// mPoints holds raw edited text; it is only parsed when the button is pressed.
				mPoints = GUI.TextField( pointsInput, mPoints );
				if (GUI.Button(setPointsButton,"Set amount:"))
				{
					int points;
					// Non-numeric or negative input skips SetPoints and resets both the field and
					// the saved text to "1000000".
					if (int.TryParse(mPoints, out points) && points >= 0)
					{
						SetPoints(points);
						PlayerPrefs.SetString("consolePoints",mPoints);
					}
					else
					{
						mPoints = "1000000";
						PlayerPrefs.SetString("consolePoints",mPoints);
					}
				}
				
			// GUI.color carries over to later controls in the same pass, which is why each custom
			// menu sets white again first.
			GUI.color = Color.red;
			if (GUI.Button(resetBox, "RESET SAVE") )
			{
				DeleteSave();
			}
	
	}
	
	/// <summary>
	/// Buys all.
	/// </summary>
	void BuyAll()
	{
	}
	
	/// <summary>
	/// Resets all.
	/// </summary>
	void ResetAll()
	{
	}
	
	/// <summary>
	/// Sets the points.
	/// </summary>
	/// <param name='aPoints'>
	/// The points.
	/// </param>
	void SetPoints(int aPoints)
	{
	}
	
	/// <summary>
	/// Deletes the save.
	/// </summary>
	void DeleteSave()
	{
		// Erases every PlayerPrefs key, including the console's own settings, then pauses the
		// player when running in the editor.
		PlayerPrefs.DeleteAll();
		Debug.Break();
	}
	
	/// <summary>
	/// Draws the custom settings.
	/// </summary>
	void CustomSettings()
	{
		GUI.color = Color.white;	
		GUI.backgroundColor = Color.white;	
		
		// BOXES
		Rect	mainBox = new Rect(300 + 2 * mMargin,mMargin + 20, Screen.width - (300 + 3*mMargin), Screen.height - 2*mMargin - 20);
		GUI.Box(mainBox, "Custom settings" );
		
		// Buttons are stacked downward in steps of 40 plus the margin.
		int	bX = (int)( mainBox.x + mMargin);
		int	bY = (int)( mainBox.y + 2*mMargin);
		
		if (GUI.Button(new Rect( bX, bY, 300,40 ),"MagicPlay test menu" ) )
		{
			mCurrentMenu = CustomMenuState.magicplay;
			// Saving the submenu makes the console reopen on it next time.
			PlayerPrefs.SetInt ("consoleCustomMenuState",(int)mCurrentMenu);
		}
		bY+=40+mMargin;

		if (GUI.Button(new Rect( bX, bY, 300,40 ),"Store test" ) )
		{
			mCurrentMenu = CustomMenuState.storetest;
			PlayerPrefs.SetInt ("consoleCustomMenuState",(int)mCurrentMenu);
		}
		bY+=40+mMargin;
	}
	
	/// <summary>
	/// Draws the magic play menu.
	/// </summary>
	void MagicPlayMenu()
	{
		GUI.color = Color.white;	
		
		// NAPIS
		Rect	mainBox = new Rect(300 + 2 * mMargin,mMargin + 20, Screen.width - (300 + 3*mMargin), Screen.height - 2*mMargin - 20);
		GUI.Box(mainBox, "MagicPlay test menu" );
		
		int	bX = (int)( mainBox.x + mMargin);
		int	bY = (int)( mainBox.y + 2*mMargin);
		
		if (GUI.Button(new Rect( bX, bY, 300,40 ),"ControllerName();" ) )
		{
		}
		bY+=40+mMargin;

		
		if (GUI.Button(new Rect( bX, bY, 300,40 ),"Back to main menu" ) )
		{
			mCurrentMenu = CustomMenuState.mainmenu;
			PlayerPrefs.SetInt ("consoleCustomMenuState",(int)mCurrentMenu);
		}
		bY+=40+mMargin;
	}
	
	/// <summary>
	/// Draws the store test menu.
	/// </summary>
	void	StoreTestMenu()
	{
		GUI.color = Color.white;	
		
		// NAPIS
		Rect	mainBox = new Rect( 300 + 2 * mMargin, mMargin + 20, Screen.width - ( 300 + 3 * mMargin ), Screen.height - 2 * mMargin - 20 );
		GUI.Box(mainBox, "Store test menu" );
		
		int	bX = (int)( mainBox.x + mMargin);
		int	bY = (int)( mainBox.y + 2*mMargin);
		
		if (GUI.Button(new Rect( bX, bY, 300,40 ),"Buy product" ) )
		{
		}
		bY+=40+mMargin;
		
		
		if (GUI.Button(new Rect( bX, bY, 300,40 ),"restore" ) )
		{
		}
		bY+=40+mMargin;
		
		if(GUI.Button(new Rect( bX , bY, 300, 40 ),"Back to main menu" ) )
		{
			mCurrentMenu = CustomMenuState.mainmenu;
			PlayerPrefs.SetInt ("consoleCustomMenuState",(int)mCurrentMenu);
		}
		bY+=40+mMargin;
		
		// Logs the current slot count, which stays at 27 once the log has filled.
		if(GUI.Button(new Rect( bX , bY, 300, 40 ),"add line" ) )
		{
			print(iLine.ToString());
		}
		bY+=40+mMargin;
		
		Rect r = new Rect(bX, bY, mainBox.width - 2*mMargin, mainBox.height - bY - mMargin);
		// A button with empty text serves only as the backdrop for the log label drawn over it.
		GUI.Button(r,string.Empty);
		
		GUI.Label(new Rect(r.x + mMargin, r.y , r.width - 2*mMargin, r.height - 2*mMargin), terminalLines);
		
		
		bY+=40+mMargin;
		
	}
		
	/// <summary>
	/// Raises the GU event.
	/// </summary>
	void OnGUI()
	{
		// Only a value of 1 shows the panel; any other value shows the 100x40 CONSOLE button at
		// the top-left.
		if (mVisible == 1)
		{
			displayid_ConsolePanel();
		}else
		{
			if (GUI.Button(new Rect(0f,0f,100,40),"CONSOLE"))
			{
				// Persisted so the console opens directly on the next launch.
				mVisible = 1;
				PlayerPrefs.SetInt ("consoleVisible",mVisible);
			}
		}
	}
	
	void Update()
	{
		
	}
}
