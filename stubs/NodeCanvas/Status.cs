// Stand-in for NodeCanvas (behaviour-tree asset): the task status the game returns from its actions.
namespace NodeCanvas
{
    public enum Status
    {
        Success,
        Running
    }
}
