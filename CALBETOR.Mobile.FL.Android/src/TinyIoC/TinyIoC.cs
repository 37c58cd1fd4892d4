/*
 * Defines the three option enums TinyIoC uses to decide how to handle unregistered types, failed
 * named resolution and duplicate implementations.
 */
namespace TinyIoC
{
    public enum UnregisteredResolutionActions
    {
        AttemptResolve,

        Fail,

        GenericsOnly
    }

    public enum NamedResolutionFailureActions
    {
        AttemptUnnamedResolution,
        Fail
    }

    public enum DuplicateImplementationActions
    {
        RegisterSingle,
        RegisterMultiple,
        Fail,
    }
}
