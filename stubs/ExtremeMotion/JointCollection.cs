// Stand-in for the tracking camera SDK: the nine joints of a skeleton.
namespace DalteTor.Net.ExtremeMotion.Data
{
    public class JointCollection
    {
        private readonly Joint head = new Joint();
        private readonly Joint shoulderCenter = new Joint();
        private readonly Joint shoulderLeft = new Joint();
        private readonly Joint shoulderRight = new Joint();
        private readonly Joint elbowLeft = new Joint();
        private readonly Joint elbowRight = new Joint();
        private readonly Joint hipCenter = new Joint();
        private readonly Joint handLeft = new Joint();
        private readonly Joint handRight = new Joint();

        public Joint Head
        {
            get { return head; }
        }

        public Joint ShoulderCenter
        {
            get { return shoulderCenter; }
        }

        public Joint ShoulderLeft
        {
            get { return shoulderLeft; }
        }

        public Joint ShoulderRight
        {
            get { return shoulderRight; }
        }

        public Joint ElbowLeft
        {
            get { return elbowLeft; }
        }

        public Joint ElbowRight
        {
            get { return elbowRight; }
        }

        public Joint HipCenter
        {
            get { return hipCenter; }
        }

        public Joint HandLeft
        {
            get { return handLeft; }
        }

        public Joint HandRight
        {
            get { return handRight; }
        }
    }
}
