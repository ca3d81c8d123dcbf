/*
 * These two named outcomes take the values 0 and 1 in declaration order.
 */
namespace Core.Identifier
{
    enum CommandLineExitTypes
    {
        ExceptionBeforeRun,

        Ok
    }
}
