/*
 * Models a level as two grids played at once: each move of the main piece is echoed by a
 * simulation piece, and the level is won when the simulation piece reaches its target. fromString
 * builds the grids from JSON, choosing a subclass by game mode, and save writes the same format
 * back. move records both positions before acting, so stepBack can undo them in pairs. Subclasses
 * change the echo through getSimulationMove, additionalCheck and additionalCache. CompareTo,
 * Equals and GetHashCode key on the two piece positions.
 */
using System;
using System.IO;
using System.Text;
using UnityEngine;
using System.Collections.Generic;
using System.Linq;

public static class Vector2Extention
{
	/// <summary>
	/// Grid x is the row and y the column, since cells are placed at (row, column). "Right" is
	/// therefore +y, the next column, and "Up" is -x, the previous row.
	/// </summary>
	public static Vector2 Right = Vector2.up;
	public static Vector2 Left = Vector2.down;
	public static Vector2 Up = Vector2.left;
	public static Vector2 Down = Vector2.right;
	public static int getIntX(this Vector2 position)
	{
		return Mathf.RoundToInt (position.x);
	}

	public static int getIntY(this Vector2 position)
	{
		return Mathf.RoundToInt (position.y);
	}
}

public class LevelInfo:IComparable<LevelInfo>,IEquatable<LevelInfo>
{
	public Vertex[,] vertexsMain;
	public Vertex[,] vertexsSimulation;
	public Vertex mainStart;
	public Vertex simulationStart;
	public Vertex simulationTarget;
	public int step;
	public int parentCount = 0;
	public delegate void onMoveListener(List<Vector2> movePos);
	/// <summary>
	/// Parallel undo stacks: move pushes onto both together, so their counts match and stepBack
	/// pops them as pairs.
	/// </summary>
	protected List<Vector2> mainStepCache = new List<Vector2> ();
	protected List<Vector2> simulationStepCache = new List<Vector2> ();
	private LevelInfo _parent;
	protected bool _hasHole;

	public LevelInfo parent
	{
		get{ return _parent;}
		// parentCount is computed by walking the chain when the parent is assigned; later changes
		// to ancestors do not update it.
		set
		{
			_parent = value;
			LevelInfo p = _parent;
			parentCount = 0;
			while(p != null)
			{
				parentCount++;
				p = p.parent;
			}
		}
	}

	public void clear()
	{
		vertexsMain = new Vertex[vertexsMain.GetLength (0), vertexsMain.GetLength (1)];
		vertexsSimulation = new Vertex[vertexsSimulation.GetLength (0), vertexsSimulation.GetLength (1)];
		mainStart = null;
		simulationStart = null;
		simulationTarget = null;
		step = 0;
	}

	/// <summary>
	/// Grids and simulationTarget are shared with the copy; only the two movable starts are cloned.
	/// The copy starts with empty undo stacks and a zero parentCount.
	/// </summary>
	public virtual LevelInfo clone()
	{
		LevelInfo info = new LevelInfo();
		info.vertexsMain = vertexsMain;
		info.vertexsSimulation = vertexsSimulation;
		info.mainStart = mainStart.clone();
		info.simulationStart = simulationStart.clone();
		info.simulationTarget = simulationTarget;
		info.step = step;
		info._hasHole = _hasHole;
		return info;
	}

	public bool hasHole()
	{
		return _hasHole;
	}

	public virtual bool isGoal()
	{
		return simulationStart.Equals (simulationTarget);
	}

	public virtual Vector2[] stepBack()
	{
		if(mainStepCache.Count == 0)
		{
			return null;
		}
		// The simulation position is restored even if that piece was blocked, because move caches
		// it before the simulation check.
		Vector2[] ret = new Vector2[]{ mainStepCache[mainStepCache.Count-1],simulationStepCache[simulationStepCache.Count-1]};
		mainStepCache.RemoveAt (mainStepCache.Count - 1);
		simulationStepCache.RemoveAt (simulationStepCache.Count - 1);
		mainStart.position = ret [0];
		simulationStart.position = ret [1];
		updateVertexID (mainStart,true);
		updateVertexID (simulationStart,false);
		return ret;
	}

	public virtual bool canMove(Vector2 dir)
	{
		// Only the main grid decides whether a move happens; a blocked simulation piece stays put
		// while the main piece still moves.
		Vertex mainTarget = getMainVertex (mainStart.position + dir);
		if(mainTarget == null)
		{
			return false;
		}
		if(!mainTarget.isReachableFrom (mainStart))
		{
			return false;
		}
		return true;
	}

	public virtual bool isValidStatus()
	{
		return true;
	}

	public virtual void move(Vector2 dir,onMoveListener mainListener=null,onMoveListener simulationListener=null)
	{
		if(!canMove (dir))
		{
			return;
		}
		mainStepCache.Add (mainStart.position);
		simulationStepCache.Add (simulationStart.position);
		additionalCache ();
		List<Vector2> movePosMain = new List<Vector2> ();
		movePosMain.Add (mainStart.position);
		movePosMain.Add (mainStart.position + dir);
		Vertex o = getMainVertex (mainStart.position + dir);
		// Entering a hole carries the piece to the paired hole, and the listener gets three
		// positions instead of two.
		if(o is VertexHole)
		{
			o = (o as VertexHole).target;
			movePosMain.Add (o.position);
		}
		mainStart.position = o.position;
		updateVertexID (mainStart,true);
		if(mainListener!=null)
		{
			mainListener(movePosMain);
		}

		Vector2 simMove = simulationStart.position + getSimulationMove(dir);
		Vertex simulationTarget = getSimulationVertex (simMove);
		// The listener gets null when the simulation piece cannot follow.
		if(simulationTarget == null)
		{
			if(simulationListener!=null)
			{
				simulationListener(null);
			}
			return;
		}
		if(!simulationTarget.isReachableFrom (simulationStart))
		{
			if(simulationListener!=null)
			{
				simulationListener(null);
			}
			return;
		}
		if(!additionalCheck(dir))
		{
			if(simulationListener!=null)
			{
				simulationListener(null);
			}
			return;
		}
		List<Vector2> movePosSimulation = new List<Vector2> ();
		movePosSimulation.Add (simulationStart.position);
		movePosSimulation.Add (simMove);
		if(simulationTarget is VertexHole)
		{
			simulationTarget = (simulationTarget as VertexHole).target;
			movePosSimulation.Add (simulationTarget.position);
		}
		simulationStart.position = simulationTarget.position;
		updateVertexID (simulationStart,false);
		if(simulationListener!=null)
		{
			simulationListener(movePosSimulation);
		}
	}

	public virtual Vector2 getSimulationMove(Vector2 mainDir)
	{
		return mainDir;
	}

	public virtual bool additionalCheck(Vector2 mainDir)
	{
		return true;
	}

	public virtual void additionalCache()
	{
		
	}

	public virtual Vertex getMainVertex(Vector2 pos)
	{
		// Coordinates are rounded to ints; anything outside the grid yields null rather than an
		// exception.
		if(pos.getIntX() < 0 || pos.getIntX() >= vertexsMain.GetLength(0))
		{
			return null;
		}
		if(pos.getIntY () < 0 || pos.getIntY () >= vertexsMain.GetLength (1))
		{
			return null;
		}
		return vertexsMain [pos.getIntX (), pos.getIntY ()];
	}

	public virtual Vertex getSimulationVertex(Vector2 pos)
	{
		if(pos.getIntX() < 0 || pos.getIntX() >= vertexsSimulation.GetLength(0))
		{
			return null;
		}
		if(pos.getIntY () < 0 || pos.getIntY () >= vertexsSimulation.GetLength (1))
		{
			return null;
		}
		return vertexsSimulation [pos.getIntX (), pos.getIntY ()];
	}

	protected void updateVertexID(Vertex vertex,bool isMain)
	{
		// Row-major id, matching the indexing in fromString: with 5 columns, position (2,3) gets
		// id 13.
		vertex.id = vertex.position.getIntX () * (isMain? vertexsMain.GetLength (1):vertexsSimulation.GetLength (1)) + vertex.position.getIntY ();
	}

	public virtual int CompareTo(LevelInfo other)
	{
		if(other == null)
		{
			return 1;
		}
		int result;
		float dis1 = (simulationTarget.position - simulationStart.position).magnitude ;
		float dis2 = (other.simulationTarget.position - other.simulationStart.position).magnitude ;
		// Negated, so a state whose simulation piece is closer to its target compares as greater.
		// E.g. distance 1 against 3 returns 1. Ties go to the state with fewer ancestors.
		result = dis1.CompareTo(dis2) * (-1);
		if(result == 0)
		{
			result = parentCount.CompareTo(other.parentCount) * (-1);
		}
		return result;
	}
	public override bool Equals(object obj)
	{
		if(obj == null)
		{
			return false;
		}
		LevelInfo l = obj as LevelInfo;
		if(l == null)
		{
			return false;
		}
		else
		{
			// Only the two piece positions matter; grids and step count are ignored.
			return mainStart.Equals(l.mainStart) && simulationStart.Equals(l.simulationStart);
		}
	}
		
	public override int GetHashCode()
	{
		// Packs both positions into one int: main (2,3) with simulation (4,5) gives
		// 200+3+400000+5000 = 405203.
		int result = mainStart.position.getIntX()*100 + mainStart.position.getIntY() 
					+ simulationStart.position.getIntX()*100000 + simulationStart.position.getIntY()*1000;
		return result;
    }

	public virtual bool Equals(LevelInfo other)
	{
		if(other==null)
		{
			return false;
		} else {
			return mainStart.Equals (other.mainStart) && simulationStart.Equals (other.simulationStart); 
		}
	}

	public static LevelInfo fromString(string value,GameMode mode = GameMode.CLASSIC)
	{
        LevelInfoBuilder build = JsonUtility.FromJson<LevelInfoBuilder>(value);
		LevelInfo info = new LevelInfo();
		// The mode picks the subclass so that its overrides drive move and isGoal.
		if(mode == GameMode.CLASSIC)
		{
			info = new LevelInfo();
		}else if(mode == GameMode.MIRROR)
		{
			info = new LevelInfoMirror();
		}else if(mode == GameMode.SOKOBAN)
		{
			info = new LevelInfoBox();
		}else if(mode == GameMode.GALAXY)
		{
			info = new LevelInfoGalaxy();
		}
		info.vertexsMain = new Vertex[build.ml,build.mc];
		for(int i=0;i<build.ml;i++)
		{
			for(int j=0;j<build.mc;j++)
			{
				int index = i * build.mc + j;
                Vertex vertex = null;
				// Cell codes: 1 block, 6 transparent, 2 hole, anything else a plain cell.
				if(build.mvs[index]==1)
				{
					vertex = new VertexBlock ();
				}else if(build.mvs[index]==6)
				{
                    vertex = new VertexTransparent();
                }else if(build.mvs[index]==2)
				{
					vertex = new VertexHole ();
                    info._hasHole = true;
				} else
				{
					vertex = new Vertex ();
				}
                vertex.id = index;
                vertex.position = new Vector2 (i,j);
				info.vertexsMain [i, j] = vertex;
				if(index == build.ms)
				{
					// The start is a clone, so moving it never moves the grid cell it came from.
					info.mainStart = vertex.clone ();
				}
			}
		}
		// mhp lists hole positions in consecutive pairs, and each pair is linked both ways.
		for(int i=0;i<build.mhp.Count;i=i+2)
		{
			VertexHole h1 = info.getMainVertex (build.mhp [i]) as VertexHole;
			VertexHole h2 = info.getMainVertex (build.mhp [i + 1]) as VertexHole;
			h1.target = h2;
			h2.target = h1;
		}
		info.vertexsSimulation = new Vertex[build.sl, build.sc];
		for(int i=0;i<build.sl;i++)
		{
			for(int j=0;j<build.sc;j++)
			{
				int index = i * build.sc + j;
                Vertex vertex = null;
                if (build.svs[index] == 1)
				{
					vertex = new VertexBlock ();
                }else if(build.svs[index]==6)
                {
                    vertex = new VertexTransparent();
				}else if(build.svs[index]==2)
				{
					vertex = new VertexHole ();
                    info._hasHole = true;
				} else
				{
					vertex = new Vertex ();
				}
                vertex.id = index;
                vertex.position = new Vector2 (i,j);
				info.vertexsSimulation [i, j] = vertex;
				if(index == build.ss)
				{
					info.simulationStart = vertex.clone ();
				}
				if(index == build.st)
				{
					info.simulationTarget = vertex.clone ();
				}
				if(mode==GameMode.SOKOBAN && index == build.sb)
				{
					(info as LevelInfoBox).box = vertex.clone ();
				}
			}
		}
		for(int i=0;i<build.shp.Count;i=i+2)
		{
			VertexHole h1 = info.getSimulationVertex (build.shp [i]) as VertexHole;
			VertexHole h2 = info.getSimulationVertex (build.shp [i + 1]) as VertexHole;
			h1.target = h2;
			h2.target = h1;
		}
		if(mode==GameMode.SOKOBAN)
		{
			List<Vector2> dirs = new List<Vector2> ();
			// Direction codes 0 to 3 map to Up, Right, Down and Left; other codes are skipped.
			foreach(var dir in build.hi)
			{
				if(dir == 0)
				{
					dirs.Add (Vector2Extention.Up);
				}else if(dir == 1)
				{
					dirs.Add (Vector2Extention.Right);
				}else if(dir == 2)
				{
					dirs.Add (Vector2Extention.Down);
				}else if(dir == 3)
				{
					dirs.Add (Vector2Extention.Left);
				}
			}
			(info as LevelInfoBox).hintAnswer = dirs;
		}
		info.step = build.s;
		return info;
	}

	public virtual void save()
	{
		LevelInfoBuilder builder = new LevelInfoBuilder();
		builder.mc = vertexsMain.GetLength (1);
		builder.ml = vertexsMain.GetLength (0);
		builder.sc = vertexsSimulation.GetLength (1);
		builder.sl = vertexsSimulation.GetLength (0);
		builder.ms = mainStart.id;
		builder.ss = simulationStart.id;
		builder.st = simulationTarget.id;
		builder.mhp = new List<Vector2> ();
		builder.mvs = new List<int> ();
		Vertex v;
		// foreach walks a 2D array with the column index varying fastest, which matches the i*mc+j
		// order fromString reads.
		foreach (var item in vertexsMain) 
		{
			v = item;
			if(v is VertexBlock)
			{
				builder.mvs.Add (1);
			}else if(v is VertexTransparent)
			{
				builder.mvs.Add(6);
            }else if(v is VertexHole)
            {
                builder.mvs.Add(2);
				// Each hole pair is written once: the second hole's position is already in the
				// list as its partner's target.
				if(!builder.mhp.Contains(v.position))
				{
					builder.mhp.Add (v.position);
					builder.mhp.Add ((v as VertexHole).target.position);
				}
			}else
            {
                builder.mvs.Add(0);
            }
        }
		builder.shp = new List<Vector2> ();
		builder.svs = new List<int> ();
		foreach (var item in vertexsSimulation) 
		{
			v = item;
            if (v is VertexBlock)
            {
                builder.svs.Add(1);
            }else if(v is VertexTransparent)
            {
                builder.svs.Add(6);
            }else if (v is VertexHole)
            {
                builder.svs.Add(2);
				if(!builder.shp.Contains(v.position))
				{
					builder.shp.Add (v.position);
					builder.shp.Add ((v as VertexHole).target.position);
				}
            }else
            {
                builder.svs.Add(0);
            }
        }
		builder.s = step;
		string result = JsonUtility.ToJson (builder);

		// Appends one JSON line per call to a file path relative to the working directory, in
		// ASCII encoding.
		TextWriter tw = new StreamWriter("Assets/Resources/level.txt",true,Encoding.ASCII);
		tw.Write (result + "\n");
		tw.Flush ();
		tw.Close ();
	}

	[Serializable]
	public class LevelInfoBuilder
	{
		public int s;
		public int mc;
		public int ml;
		public int sc;
		public int sl;
		public int ms;
		public int ss;
		public int st;
		public List<int> mvs;
		public List<int> svs;
		public List<Vector2> mhp;
		public List<Vector2> shp;

		/// <summary>
		/// Read only for SOKOBAN: sb is the box cell index and hi is the hint direction codes.
		/// </summary>
		public int sb;
		public List<int> hi;
	}
}
