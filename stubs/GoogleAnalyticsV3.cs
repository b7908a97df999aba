// Stand-in for the analytics plug-in's component: an empty MonoBehaviour. Nothing is sent.
using UnityEngine;

public class GoogleAnalyticsV3 : MonoBehaviour
{
}
