/*
 * Names the three menu destinations; MainPage keys its kept pages by them.
 */
namespace Balls.Models
{
    public enum MenuItemType
    {
        Puzzle,
        Demo,
        About
    }
}
