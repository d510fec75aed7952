/*
 * Defines integer codes grouped by range: 0 and 1, tracking states from 10 to 12, tracking and
 * movement gestures from 100 to 119, and skeleton entries from 500 to 503.
 */
namespace DalteTor.Net.Interop.Types
{
    /// <summary>
    /// The enum is backed by int and every value is set explicitly, so adding or reordering members
    /// never shifts existing codes. Casting an unlisted int, such as 112 or 501, still succeeds but
    /// matches no named member.
    /// </summary>
    public enum tagDALTETOR_MD_GESTURE_e
    {
        DALTETOR_MD_GESTURE_NONE = 0, //!< 0
        DALTETOR_MD_GESTURE_PREVIEW_IMAGE = 1, //!< 1
        DALTETOR_MD_GESTURE_TRACKING_LOST = 10, //!< 10
        DALTETOR_MD_GESTURE_TRACKING_ACTIVATION_INITIALIZED = 11, //!< 11
        DALTETOR_MD_GESTURE_TRACKING_ACTIVATION_TERMINATED = 12, //!< 12
        /// <summary>
        /// The 100 range starts here. 112 and 113 have no member, so Enum.IsDefined returns false
        /// for them.
        /// </summary>
        DALTETOR_MD_GESTURE_TRACKING_OPEN = 100, //!< 100
        DALTETOR_MD_GESTURE_TRACKING_CLOSED = 101, //!< 101
        DALTETOR_MD_GESTURE_TRACKING_ACTIVATION_COMPLETE = 102, //!< 102
        DALTETOR_MD_GESTURE_MOVEMENT_PALM_OPEN_CLOSE = 103, //!< 103
        DALTETOR_MD_GESTURE_MOVEMENT_PALM_OPEN_CLOSE_OPEN = 104, //!< 104
        DALTETOR_MD_GESTURE_MOVEMENT_PALM_CLOSE_OPEN = 105, //!< 105
        DALTETOR_MD_GESTURE_MOVEMENT_SWIPE_LEFT = 106, //!< 106
        DALTETOR_MD_GESTURE_MOVEMENT_SWIPE_RIGHT = 107, //!< 107
        DALTETOR_MD_GESTURE_MOVEMENT_SWIPE_UP = 108, //!< 108
        DALTETOR_MD_GESTURE_MOVEMENT_SWIPE_DOWN = 109, //!< 109
        DALTETOR_MD_GESTURE_MOVEMENT_PALM_OPEN_FORWARD = 110, //!< 110
        DALTETOR_MD_GESTURE_MOVEMENT_PALM_OPEN_BACKWARD = 111, //!< 111
        DALTETOR_MD_GESTURE_MOVEMENT_WAVE = 114, //!< 114
        DALTETOR_MD_GESTURE_MOVEMENT_CIRCLE_CLOCKWISE = 115, //!< 115
        DALTETOR_MD_GESTURE_MOVEMENT_CIRCLE_COUNTERCLOCKWISE = 116, //!< 116
        DALTETOR_MD_GESTURE_MOVEMENT_FIST_UP = 117, //!< 117
        DALTETOR_MD_GESTURE_MOVEMENT_CARELESS_SWIPE_LEFT = 118, //!< 118
        DALTETOR_MD_GESTURE_MOVEMENT_CARELESS_SWIPE_RIGHT = 119, //!< 119
        /// <summary>
        /// Skeleton codes start at 500 and skip 501.
        /// </summary>
        DALTETOR_MD_SKELETON_JOINTS = 500, //!< 500
        DALTETOR_MD_SKELETON_HEAD = 502, //!< 502
        DALTETOR_MD_SKELETON_STATE = 503, //!< 503
    }
}
