using UnityEngine;
using System.Collections.Generic;

namespace QuaneTro
{
public class HangMan:MonoBehaviour {

	public int startLives = 6;
	public int pointsPerWord = 10;

	// built-in words, upper case A-Z only since the GUI has one button per letter.
	// the first entry of each row is the category, the rest are its words
	static readonly string[][] s_words = new string[][]
	{
		new string[] {"Animals", "CAT", "DOG", "HORSE", "RABBIT", "TURTLE", "ELEPHANT", "GIRAFFE", "MONKEY"},
		new string[] {"Fruit", "APPLE", "BANANA", "CHERRY", "GRAPE", "LEMON", "MANGO", "ORANGE", "PEACH"},
		new string[] {"Colors", "RED", "GREEN", "BLUE", "YELLOW", "PURPLE", "ORANGE", "BROWN", "PINK"},
		new string[] {"Space", "PLANET", "COMET", "ROCKET", "GALAXY", "METEOR", "ASTEROID", "MOON", "STAR"},
	};

	HangManGUI m_gui;
	int m_categoryIndex;
	string m_word;
	int m_lives;
	int m_score;
	bool m_gameOver;
	// letters guessed for the current word
	Dictionary<char, bool> m_guessed = new Dictionary<char, bool>();

	public void Start ()
	{
		restart();
	}

	/// <summary>
	/// Starts a new game: full lives, score 0, a random category and a word from it.
	/// Later words come from the same category, since only init tells the GUI the category.
	/// </summary>
	public void restart()
	{
		m_gui = (HangManGUI)FindObjectOfType(typeof(HangManGUI));
		m_gameOver = false;
		m_lives = startLives;
		m_score = 0;
		m_categoryIndex = Random.Range(0, s_words.Length);
		m_word = null;
		pickWord();
		if (m_gui)
		{
			m_gui.init(s_words[m_categoryIndex][0], getMaskedWord(), m_lives);
		}
		sendScore();
		sendLives();
	}

	/// <summary>
	/// A letter is guessed once; a hit shows it in the word, a miss costs a life. Finding the whole
	/// word scores pointsPerWord and brings the next word; losing the last life ends the game.
	/// </summary>
	public void selectLetter(string letter)
	{
		if (m_gameOver || string.IsNullOrEmpty(letter) || m_word == null)
			return;
		char c = char.ToUpperInvariant(letter[0]);
		if (c < 'A' || c > 'Z' || m_guessed.ContainsKey(c))
			return;
		m_guessed[c] = true;

		if (m_word.IndexOf(c) >= 0)
		{
			string masked = getMaskedWord();
			if (masked.IndexOf('_') < 0)
			{
				wordFound();
			}
			else if (m_gui)
			{
				m_gui.setWord(masked);
			}
		}
		else
		{
			m_lives--;
			if (m_gui)
			{
				m_gui.setLives(m_lives);
			}
			sendLives();
			if (m_lives <= 0)
			{
				gameOver();
			}
		}
	}

	void wordFound()
	{
		m_score += pointsPerWord;
		if (m_gui)
		{
			m_gui.setScore(m_score);
		}
		sendScore();

		pickWord();
		if (m_gui)
		{
			m_gui.clearButtons();
			m_gui.setWord(getMaskedWord());
		}
	}

	void gameOver()
	{
		m_gameOver = true;
		if (m_gui)
		{
			// the game over screen shows the answer
			m_gui.setWord(m_word);
			m_gui.setGameOver(false);
		}
		NUBroadcastMessenger<string>.Broadcast("MinigameEvent", "LevelFinished", MessengerMode.DONT_REQUIRE_LISTENER);
	}

	// picks a word of the current category other than the current one and clears the guesses
	void pickWord()
	{
		string[] row = s_words[m_categoryIndex];
		string word = row[Random.Range(1, row.Length)];
		if (word == m_word && row.Length > 2)
		{
			int i = System.Array.IndexOf(row, word, 1);
			word = row[i + 1 < row.Length ? i + 1 : 1];
		}
		m_word = word;
		m_guessed.Clear();
	}

	// the word with "_" for each letter not guessed yet
	string getMaskedWord()
	{
		char[] chars = m_word.ToCharArray();
		for (int i = 0; i < chars.Length; ++i)
		{
			if (m_guessed.ContainsKey(chars[i]) == false)
				chars[i] = '_';
		}
		return new string(chars);
	}

	void sendScore()
	{
		NUBroadcastMessenger<string>.Broadcast("MinigameScoreUpdate", m_score.ToString(), MessengerMode.DONT_REQUIRE_LISTENER);
	}

	void sendLives()
	{
		NUBroadcastMessenger<string>.Broadcast("MinigameLivesUpdate", m_lives.ToString(), MessengerMode.DONT_REQUIRE_LISTENER);
	}
}
}
