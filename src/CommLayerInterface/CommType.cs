/*
 * Names the communication protocols a workflow can use, with Undefined when none is set.
 */
namespace CommLayerInterface
{
    public enum CommType
    {
        Undefined,
        DALI,
        NFC
    }
}
