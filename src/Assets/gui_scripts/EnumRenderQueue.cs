/*
 * Named render queue numbers; objects in lower queues are drawn before those in higher ones.
 */
using UnityEngine;

public enum RenderQueueType 
{
    Background = 1000,
       Geometry   = 2000,
	AlphaTest  = 2450,
	Transparent= 3000,
	Overlay    = 4000 ,
};
