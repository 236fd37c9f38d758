public enum OperationHandling
{
    SingleHanded,
    DualHanded
}
