/*
 * Draws the hangman screen each frame through Unity's immediate-mode OnGUI, choosing the play
 * layout or the game-over layout by m_gameOver. Positions are screen fractions converted by
 * GUIHelper.screenRect. Letter buttons forward clicks to the HangMan found at Start and stay
 * disabled once recorded in m_selectedButtons, while init and the setters feed the displayed
 * values.
 */
using UnityEngine;
using System.Collections.Generic;

namespace QuaneTro
{
public class HangManGUI:MonoBehaviour {

	bool m_gameOver; // = false
	public Rect questionRect;
	public GUISkin guiSkin0 = null;
	string m_word;
	string m_category;
	int m_lives;
	int m_score;
	HangMan m_hangman;
	/// <summary>
	/// Screen-width fraction given to each three letters of the word, scaled in getWordWidth.
	/// </summary>
	public float wordScreenWidthPer3Letters=0.2f;

	// keeps track of which buttons have been pressed
	// this is done with a lookup table
	Dictionary<string, bool> m_selectedButtons = new Dictionary<string, bool>();
	// Use this for initialization

	public void Start ()
	{
		// Button checks this reference for null, so the GUI still draws without a HangMan.
		m_hangman = (HangMan)FindObjectOfType(typeof(HangMan));
	}

	void label(Rect r1, string str)
	{
		// we use GUI.Box for display because it doesn't add the buttonDownEffect
		// to the text
		GUI.Box(GUIHelper.screenRect(r1), str);
	}
	/// <summary>
	/// Only key presence matters; the stored bool is never read.
	/// </summary>
	bool getIsEnabled(string str)
	{
		bool rv = false;
		if (m_selectedButtons.ContainsKey(str) == false)
			rv = true;
		return rv;
	}
	/// <summary>
	/// "_" keeps whatever GUI.enabled the previous button left. A click records the letter so later
	/// frames draw it disabled.
	/// </summary>
	void button(Rect r1, string str)
	{
		if (str.Equals("_") == false) // map no buttons to the _
		{
			GUI.enabled = getIsEnabled(str);
		}
		if (GUI.Button(GUIHelper.screenRect(r1), str))
		{
			m_selectedButtons[str] = true;
			if (m_hangman)
			{
				m_hangman.selectLetter(str);
			}
		}
	}
	/// <summary>
	/// Spreads letters evenly: width 0.4 with 4 letters gives 0.1 slots drawn 0.075 wide. An empty
	/// word makes an infinite float step and the loop draws nothing.
	/// </summary>
	void handleRect(Rect r, float offsetX, string word)
	{
		float deltaX = r.width/word.Length;
		float w = deltaX - offsetX;
		Rect r2 = r;
		r2.width = w;
		
		
		for (int i = 0;i < word.Length; ++i)
		{
			label (r2, word[i].ToString());
			r2.x += deltaX;
			r2.width = w;
		}
	}
	void handleButtons(Rect r, float offsetX, string alphaLetters)
	{
		float deltaX = r.width/alphaLetters.Length;
		float w = deltaX - offsetX;
		Rect r2 = r;
		r2.width = w;
		
		for (int i = 0;i < alphaLetters.Length; ++i)
		{
			button(r2, alphaLetters[i].ToString());
			r2.x += deltaX;
			r2.width = w;
		}
	}
	public void setLives(int lives)
	{
		m_lives = lives;
	}
	public void setWord(string word)
	{
		m_word = word;
	}
	public void setScore(int score)
	{
		m_score = score;
	}

	public void clearButtons()
	{
		m_selectedButtons.Clear();
	}
	/// <summary>
	/// Resets a round; m_gameOver is left as it was.
	/// </summary>
	public void init(string category, string word, int lives)
	{
		Debug.Log("init");
		m_selectedButtons.Clear();
		m_category = category;
		m_word = word;
		m_lives = lives;
		m_score = 0;

	}
	/// <summary>
	/// Once set, OnGUI shows only the game-over layout, as nothing here clears the flag.
	/// </summary>
	public void setGameOver(bool victory)
	{
		m_gameOver = true;
	}
	void OnGUI ()
	{
		GUI.skin = guiSkin0;
		if (m_gameOver == false)
		{
			handlePlayGUI();
		}
		else
		{
			handleGameOverGUI();
		}

	}
	void handleGameOverGUI()
	{
				// all coordinates are relative
		Rect r = questionRect;
				Rect rBox = r;
				rBox.width/=3;
				
				float w = rBox.width;
				rBox.width -= 0.020833334f;
				GUI.Box(GUIHelper.screenRect(rBox), "Category:"+m_category);
				rBox.x += w;
				GUI.Box(GUIHelper.screenRect(rBox), "Lives:"+m_lives);
				rBox.x += w;
				GUI.Box(GUIHelper.screenRect(rBox), "Score:"+m_score);
		
		
				r.y += r.height + 0.025f;
				Rect r2 = r;
				r2.width = getWordWidth();
				handleRect(r2, 0.025f, m_word);
		
		
				r.y += r.height + 0.1f;
				float w0 = r.width/2f;
				r.width = w0-0.020833334f;
				if (GUI.Button(GUIHelper.screenRect(r), "Main Menu "))
				{
					Application.LoadLevel(0);
				}
				r.x += w0;
				if (GUI.Button(GUIHelper.screenRect(r), "Restart"))
				{
					Application.LoadLevel(Application.loadedLevel);
				}
	}
	float getWordWidth ()
	{

		// For example, 6 letters at 0.2 give 0.4, while 15 letters give 1.0, capped to 0.8.
		float numWords = m_word.Length/3f;
		float n = numWords*wordScreenWidthPer3Letters;
		if (n >0.8f)
			n = 0.8f;
		return n;
	}
	void handlePlayGUI()
	{

		// all coordinates are relative
		Rect r = questionRect;
		Rect rBox = r;
		rBox.width/=3;
		
		float w = rBox.width;
		rBox.width -= 0.020833334f;
		GUI.Box(GUIHelper.screenRect(rBox), "Category:"+m_category);
		rBox.x += w;
		GUI.Box(GUIHelper.screenRect(rBox), "Lives:"+m_lives);
		rBox.x += w;
		GUI.Box(GUIHelper.screenRect(rBox), "Score:"+m_score);
		
		
		r.y += r.height + 0.025f;
		Rect r2 = r;
		r2.width = getWordWidth();
		handleRect(r2, 0.025f, m_word);
		

		// draw the buttons
		// each button represent a letter of the english alphabet
		r.y += r.height + 0.05f;
		handleButtons(r, 0.025f, "QWERTYUIOP");
		
		r.y += r.height + 0.05f;
		handleButtons(r, 0.025f, "ASDFGHJKL");
		
		r.y += r.height + 0.05f;
		handleButtons(r, 0.025f, "ZXCVBNM");
		
		r.y += r.height + 0.05f;
		// Re-enables the GUI because the last letter button may have disabled it; Menu sits
		// centred from 0.4 to 0.6.
		r.x = 0.4f;
		r.width = 0.2f;
		GUI.enabled = true;
		if (GUI.Button(GUIHelper.screenRect(r), "Menu"))
		{
			Application.LoadLevel(0);
		}


	}
}
}
