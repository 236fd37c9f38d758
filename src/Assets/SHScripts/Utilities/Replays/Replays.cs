// piOsMenu imports this namespace; nothing in it is used.
namespace Assets.SHScripts.Utilities.Replays
{
}
