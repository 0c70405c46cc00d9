/*
 * Static helpers that blend colours, change brightness, map a Directions value to a unit step, a
 * rotation or a spawn figure, find the grid direction between two positions, and snap an angle to
 * the nearest multiple of 90 degrees. Each direction switch returns zero for any value other than
 * Up, Down, Left or Right.
 */
using UnityEngine;

public static class Extentions {
    
    public static Color32 CalculateColor(Color32 source, Color32 target, float iteration) {
        // Mathf.Lerp clamps iteration to 0..1 and the byte cast truncates, so blending r from 0 to
        // 255 at 0.5 gives 127.
        return new Color32 ((byte) Mathf.Lerp (source.r, target.r, iteration),
            (byte) Mathf.Lerp (source.g, target.g, iteration),
            (byte) Mathf.Lerp (source.b, target.b, iteration),
            (byte) Mathf.Lerp (source.a, target.a, iteration));
    }

    public static Color32 ChangeColorBrightness(this Color32 color, float correctionFactor) {
        float red = color.r;
        float green = color.g;
        float blue = color.b;

        // A negative factor darkens by scaling toward black, a positive one lightens toward white,
        // and alpha is kept. For example, r 200 with -0.2 becomes 160, and r 100 with 0.5 becomes
        // 177.
        if (correctionFactor < 0) {
            correctionFactor = 1 + correctionFactor;
            red *= correctionFactor;
            green *= correctionFactor;
            blue *= correctionFactor;
        } else {
            red = (255 - red) * correctionFactor + red;
            green = (255 - green) * correctionFactor + green;
            blue = (255 - blue) * correctionFactor + blue;
        }

        return new Color32 ((byte) red, (byte) green, (byte) blue, color.a);
    }
    
    /// <summary>
    /// A unit step on the XZ plane, where Up is positive Z and Right is positive X.
    /// </summary>
    public static Vector3 GetPosition(this Directions direction) {     
        switch (direction) {
            case Directions.Up: {
                return new Vector3(0, 0, 1);
            }
            case Directions.Down: {
                return new Vector3(0, 0, -1);
            }
            case Directions.Left: {
                return new Vector3(-1, 0, 0);
            }
            case Directions.Right: {
                return new Vector3(1, 0, 0);
            }
            default: 
                return Vector3.zero;
        }
    }

    public static Vector3 GetRotation(this Directions direction) {     
        switch (direction) {
            case Directions.Up: {
                return new Vector3(90, 0, 0);
            }
            case Directions.Down: {
                return new Vector3(-90, 0, 0);
            }
            case Directions.Left: {
                return new Vector3(0, 0, 90);
            }
            case Directions.Right: {
                return new Vector3(0, 0, -90);
            }
            default: 
                return Vector3.zero;
        }
    }

    public static float GetDustRotation(this Directions direction) {     
        switch (direction) {
            case Directions.Up: {
                return 90;
            }
            case Directions.Down: {
                return 270;
            }
            case Directions.Left: {
                return 0;
            }
            case Directions.Right: {
                return 180;
            }
            default: 
                return 0;
        }
    }

    public static int GetSpawnChance(this Directions direction) {
        switch (direction) {
            case Directions.Up: {
                return 2;
            }
            case Directions.Down: {
                return 2;
            }
            case Directions.Left: {
                return 1;
            }
            case Directions.Right: {
                return 2;
            }
            default: 
                return 0;
        }
    }

    /// <summary>
    /// Only straight moves are told apart, and Z is tested before X. A diagonal or identical target
    /// falls through to Up, so from (0,0,0) the target (0,0,2) gives Up and (-2,0,0) gives Left.
    /// </summary>
    public static Directions GetDirection(this Vector3 source, Vector3 target) {
        if (target.z - source.z > 0 && target.x == source.x) {
            return Directions.Up;
        } else if (target.x - source.x < 0 && target.z == source.z) {
            return Directions.Left;
        }
		else if (target.x - source.x > 0 && target.z == source.z) {
            return Directions.Right;
        }
		else if (target.z - source.z < 0 && target.x == source.x) {
            return Directions.Down;
        }
		else {
			return Directions.Up;
		}
    }

    /// <summary>
    /// Snaps to the closest value from -270 to 270 in 90-degree steps, and values past that range
    /// snap to an end, so 400 gives 270.
    /// </summary>
    public static float GetNearestRotation(this float value) {
       	float[] numbers = {
			-270,
			-180,
			-90,
			0,
			90,
			180,
			270
		};

       	var nearestValue = Mathf.Abs(value - numbers[0]);
       	var result = 0;

       	for (var i = 1; i < numbers.Length; i++) {
       		// The strict comparison keeps the earlier entry on a tie, so -135 snaps to -180 rather
       		// than -90.
       		if (Mathf.Abs(value - numbers[i]) < Mathf.Abs(nearestValue)) {
       			nearestValue = Mathf.Abs(value - numbers[i]);
				result = i;       			
       		}
       	}
       
       return numbers[result];
    }
}
