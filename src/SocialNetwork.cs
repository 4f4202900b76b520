/*
 * Social network choices with fixed values; NoNetwork, zero, is the default.
 */
using UnityEngine;

public enum SocialNetwork { NoNetwork = 0, Facebook = 1, GameCenter = 2, PlayServices = 3 }
