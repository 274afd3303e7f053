/*
 * Declares a class with no members and no behavior.
 */
namespace Balls.Services
{
    public class MockDataStore
    {
    }
}
