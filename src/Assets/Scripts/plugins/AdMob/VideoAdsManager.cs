/*
 * Declares a type that derives from TSingleton of itself and adds no members of its own.
 */
using UnityEngine;

using Prime31;


public class VideoAdsManager : TSingleton<VideoAdsManager>
{
}
