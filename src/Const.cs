/*
 * Fixed values for hint cost, free video coins, star factors, free-trial levels and maximum cell
 * size.
 */
using UnityEngine;

public class Const
{


    public const int HINT_COST = 60;
    public const int VIDEO_FREE_COIN = 30;
    public const float starFactor3 = 1.2f;
    public const float starFactor2 = 1.6f;
    public const int FREE_TRAIL_LEVEL_COUNT = 5;

    public const float GAME_CELL_MAX_SIZE = 156;


  
      
}
