/*
 * Train rotations in which each member's value equals its angle in degrees; 250 and 290 sit among
 * multiples of 45.
 */
namespace Assets.Scripts.Pages.ConnectTheDots
{
    public enum TrainAngle
    {
        Angle0 = 0,
        Angle45 = 45,
        Angle90 = 90,
        Angle135 = 135,
        Angle180 = 180,
        Angle225 = 225,
        Angle250 = 250,
        Angle270 = 270,
        Angle290 = 290,
        Angle315 = 315
    }
}
