/*
 * Stores two world positions for this object, one for play and one for baking, and puts either one
 * back on request. It also runs in edit mode, so its public bool fields work as inspector buttons:
 * ticking one makes the next Update save or load that slot and then clear the flag. Start puts
 * back the game position.
 */
using UnityEngine;

[ExecuteInEditMode]
public class LoadTransformOnPlay : MonoBehaviour
{
    public Vector3 savedGamePosition = new Vector3();
    public bool savedGamePositionInited = false;

    public Vector3 savedBakePosition = new Vector3();
    public bool savedBakePositionInited = false;

    public bool saveGamePosition = false;
    public bool saveBakePosition = false;

    public bool loadGamePosition = false;
    public bool loadBakePosition = false;


    // Use this for initialization
    void Start()
    {
        // Does nothing until a game position has been saved, so an object that was never saved
        // keeps its scene position and does not jump to the origin.
        loadGamePositionNow();
    }

    Vector3 getCurrentPosition()
    {
        return gameObject.transform.position;
    }
    void setCurrentPosition(Vector3 pos)
    {
        gameObject.transform.position = new Vector3(pos.x, pos.y, pos.z);
    }

    public void loadBakePositionNow()
    {
        if (savedBakePositionInited)
        {
            setCurrentPosition(savedBakePosition);
        }
    }

    public void loadGamePositionNow()
    {
        if (savedGamePositionInited)
        {
            setCurrentPosition(savedGamePosition);
        }
    }
    public void SaveBakePositionNow()
    {
        Vector3 pos = getCurrentPosition();
        savedBakePositionInited = true;
        savedBakePosition = new Vector3(pos.x, pos.y, pos.z);
    }

    public void SaveGamePositionNow()
    {
        Vector3 pos = getCurrentPosition();
        savedGamePositionInited = true;
        savedGamePosition = new Vector3(pos.x, pos.y, pos.z);
    }

    // Update is called once per frame
    void Update()
    {
        // Saves are handled before loads. Ticking save and load for the same slot in one frame
        // stores the current position and then restores it, so the object stays where it is.
        if (saveGamePosition)
        {
            saveGamePosition = false;
            Vector3 pos = getCurrentPosition();
            savedGamePositionInited = true;
            savedGamePosition = new Vector3(pos.x, pos.y, pos.z);
        }

        if (saveBakePosition)
        {
            saveBakePosition = false;
            Vector3 pos = getCurrentPosition();
            savedBakePositionInited = true;
            savedBakePosition = new Vector3(pos.x, pos.y, pos.z);
        }

        if (loadGamePosition)
        {
            loadGamePosition = false;
            loadGamePositionNow();
        }

        if (loadBakePosition)
        {
            loadBakePosition = false;
            loadBakePositionNow();
        }
    }
}
