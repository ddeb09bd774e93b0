/*
 * Bundles a 2D position, a TrainAngle and a stop flag, all set once in the constructor and only
 * readable from outside afterward.
 */
using UnityEngine;

namespace Assets.Scripts.Pages.ConnectTheDots
{
    public class DotsTrainPosition
    {
        /// <summary>
        /// When isNeedStop is omitted, IsNeedStop is false.
        /// </summary>
        public DotsTrainPosition(Vector2 position, TrainAngle angle, bool isNeedStop = false)
        {
            this.Position = position;
            this.Angle = angle;
            this.IsNeedStop = isNeedStop;
        }

        public Vector2 Position { get; private set; }
        public TrainAngle Angle { get; private set; }
        public bool IsNeedStop { get; private set; }
        
    }
}
