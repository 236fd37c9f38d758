/*
 * Shows queued words one at a time, timed by Time.unscaledDeltaTime so Time.timeScale has no
 * effect. Each Update counts down, shows the front word once the timer drops below zero, then
 * drops it or rotates it to the back when looping.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class MindControlSequence
{
	public MindControlSequence(MindController controller)
	{
		this.words = new List<MindControlWord>();
	}

	public MindControlWord AddWord(string word, float delay = 0f)
	{
		MindControlWord mindControlWord = new MindControlWord(this, word, delay);
		this.words.Add(mindControlWord);
		return mindControlWord;
	}

	public void Update()
	{
		if (this.words.Count == 0)
		{
			this.finished = true;
		}
		this.timer -= Time.unscaledDeltaTime;
		if (this.timer < 0f && this.words.Count > 0)
		{
			MindControlWord mindControlWord = this.words[0];
			mindControlWord.Display();
			this.timer = mindControlWord.delay;
			if (!this.loop)
			{
				this.words.RemoveAt(0);
			}
			else
			{
				// Rotating keeps the count constant, so a looping sequence never empties or
				// finishes.
				this.words.Add(this.words[0]);
				this.words.RemoveAt(0);
			}
			if (this.words.Count == 0)
			{
				// The last word's completion relays to OnComplete.
				mindControlWord.OnComplete += this.OnComplete;
			}
		}
	}

	public void ClearSequence()
	{
		// Cancels pending words and removes them from the list.
		foreach (MindControlWord mindControlWord in this.words)
		{
			mindControlWord.CancelDisplayingWord();
		}
		this.words.Clear();
	}

	public List<MindControlWord> words;

	public float timer;

	public bool finished;

	public bool loop;

	public Action OnComplete;
}
