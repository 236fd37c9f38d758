using UnityEngine;

/// <summary>
/// Sprite-sheet player for the modem lights; each setter only swaps which sheet the base player
/// shows.
/// </summary>
public class ModemLightsController : DumbSpriteSheetPlayer
{
	// Most of the project are going to use this
	// Usually when the monitor is showing the idle state
	public Texture idleSpriteSheet;

	public Texture errorSpriteSheet;

	/*
	 *  #region Setter
	 */
	public virtual void setModemIdle()
	{
		this.setTexture(idleSpriteSheet);
	}

	public virtual void setModemConnectingSlowly()
	{
		// Uses the inherited texture, so the connecting and connected states all show the same
		// sheet.
		this.setTexture(texture);
	}

	public virtual void setModemConnectingFast()
	{
		this.setTexture(texture);
	}

	public virtual void setModemConnected()
	{
		this.setTexture(texture);
	}

	public virtual void setModemError()
	{
		// The error sheet needs to be assigned, or this hands null to setTexture.
		this.setTexture(errorSpriteSheet);
	}

	// When player insert a floppy and disk is loading
	public virtual void setFloppyLoading()
	{
	}

	public virtual void setFloppyOff()
	{
	}

	public virtual void setPowerOff()
	{
	}

	public virtual void setPowerOn()
	{
	}

	/*
	 *  #endregion
	 */
}
