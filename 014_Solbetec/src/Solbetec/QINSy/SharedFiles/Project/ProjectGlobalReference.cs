/*
 * Four names share three values, because Magnetic and Crd both equal 2.
 */
namespace Solbetec.QINSy.SharedFiles.Project 
{
    public enum ProjectGlobalReference : int
    {
        True = 0,
        Grid = 1,
        Magnetic = 2,
        Crd = 2,
    }
}
