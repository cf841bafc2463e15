/*
 * Deforms a grid mesh like a net when a ball tagged "Ball" crosses it along one chosen axis. Start
 * binds the axis delegates, and a trigger enter or stay calls Enable, which finds the vertex
 * nearest the ball, records the ball's side and swaps coordinateDelegate from an empty action to
 * OnClothUpdate. Each physics step then relaxes every vertex toward rest and measures the ball's
 * padded distance past the net. While the ball is past, the step drags the nearest node and rings
 * of neighbours with it and slows or pushes the ball, then the base class uploads the vertices.
 * Once the ball is back beyond radius on its own side, Disable flattens the mesh and idles again.
 */
using System.Collections.Generic;
using UnityEngine;
using System;
using UnityEngine.SocialPlatforms;

public class NetCloth : VertHandler
{	

	[SerializeField]
	public CoordinateType coordinateType = 0;

	public enum CoordinateType
	{
		x, y, z, test
	}

	public bool isEnable = false;

	[Range(.1f, 3f)]
	public float nodeStretch = .3f;//aka elasticity
	public GameObject ball;
	private Rigidbody ballRB;

	public float radius = 1;

	public float radiusVelMultiplier = 0.01f;

	private int closesNodeIndex;

	public float enterOffset = .5f;//let the ball get closer to the net before starting the rebound

	public int expantionLayerNodes = 5;

	private float totalLayers = 5;

	private float maxDist = 3;

	public float brakeForce = 0.1f;

	private Action coordinateDelegate;

	private Func<int> getSide;//y = 1|| z = 1

	private int vertLen;

	public float expulsionOnTraspassingNode = 1f;

	/// <summary>
	/// +1 or -1 from getSide at Enable, the sign of the ball's offset from the nearest node's rest
	/// position, so side times a distance turns negative once the ball is past the net.
	/// </summary>
	private int side;//1 || -1

	private float ballNetDist;//not readonly because to save recalcs

	[Range(0, 3f)]
	public float netDepth = .3f;

	public float nodeInterpolation = 1;

	[Range(0, .2f)]
	public float pushSideStr = 1;

	List<int> oldNodes = new List<int>();
	List<int> activeNodes = new List<int>();

	[Range(0, 50)]
	public float lerpCrossingNet = 2;

	[Range(0, 1f)]
	public float lerpCrossingNetFix = 2;

	[Range(0f, 1f)]
	public float bouncinessFriction = 1;

	private Vector3 currentAxis;
	private Vector3 currentComplementaryAxis;
	private Func<Vector3, float> returnCurrentAxisValue;
	private bool brake = false;

	private int deleteme = 0;

	/// <summary>
	/// Net tallies of ring samples that fell off the left/right (X) or bottom/top (Y) grid edges in
	/// the last ModifySorround, reset there and read by PushBallSideways.
	/// </summary>
	private int sideXCounter, sideYCounter;

	protected override void Awake()
	{
		base.Awake();

		ballRB = ball.GetComponent<Rigidbody>();

		vertLen = verts.Length;

		// Replays ModifySorround's ring schedule to count layers: size grows by 2 while pass <
		// expantionLayerNodes, then shrinks by 2 to 1. With expantionLayerNodes 5, size runs
		// 5,7,9,11,9,7,5,3,1 and pass ends at 10, so the nine rings get fades 0.9 down to 0.1.
		int size = 3;

		int pass = 1;

		while (size > 1)
		{
			if (pass < expantionLayerNodes)
			{
				size += 2;

			}
			else
			{
				size -= 2;
			}

			pass++;
		}

		totalLayers = pass;

		maxDist = totalLayers * nodeStretch;

		coordinateDelegate = () => { };
	}

	private void Start()
	{

		// Binds the side test, axis vector and component reader to the chosen axis; Enable calls
		// getSide, so Start must have run first.
		switch (coordinateType)
		{
			case CoordinateType.x:
				getSide = GetSideX;
				currentAxis = Vector3.right;
				returnCurrentAxisValue = ReturnCurrentAxisValueX;
				break;
			case CoordinateType.y:
				getSide = GetSideY;
				currentAxis = Vector3.up;
				returnCurrentAxisValue = ReturnCurrentAxisValueY;
				break;
			case CoordinateType.z:
				getSide = GetSideZ;
				currentAxis = Vector3.forward;
				returnCurrentAxisValue = ReturnCurrentAxisValueZ;
				break;
		}

		currentComplementaryAxis = Vector3.one - currentAxis;
	}

	private float ReturnCurrentAxisValueX(Vector3 v)
	{
		return v.x;
	}

	private float ReturnCurrentAxisValueY(Vector3 v)
	{
		return v.y;
	}
	private float ReturnCurrentAxisValueZ(Vector3 v)
	{
		return v.z;
	}

	private int GetSideX()
	{
		var d = ball.transform.position.x - transform.TransformPoint(vertsOriginalPos[closesNodeIndex]).x;

		return ((int)(d / Math.Abs(d)));
	}
	private int GetSideY()
	{
		var d = ball.transform.position.y - transform.TransformPoint(vertsOriginalPos[closesNodeIndex]).y;

		return ((int)(d / Math.Abs(d)));//just faster than Mathf, but not measured
	}

	private int GetSideZ()
	{
		var d = ball.transform.position.z - transform.TransformPoint(vertsOriginalPos[closesNodeIndex]).z;

		return ((int)(d / Math.Abs(d)));
	}

	private Vector3 Push(float dist)
	{
		return Vector3.up * dist;
	}

	private void Test()
	{
		if (Input.GetMouseButtonDown(0))
		{
			verts[deleteme] += Vector3.up * (1f + (0.1f * (deleteme + 1)));
			deleteme++;
		}
	}

	/// <summary>
	/// Returns 0 for a node on the grid border, else its distance in grid steps to the nearest
	/// edge, capped at totalLayers. With matrixX 11, xx 8 lies past the middle (5), so its x
	/// distance is 10 - 8 = 2, while xx 3 gives 3.
	/// </summary>
	private int NodePositionValue(int xx, int yy)
	{

		//borders
		if (xx <= 0)
		{
			return 0;
		}
		else if (xx >= matrixX - 1)
		{
			return 0;
		}
		if (yy <= 0)
		{
			return 0;
		}
		else if (yy >= matrixY - 1)
		{
			return 0;
		}

		float minVal = totalLayers;

		if (xx > (matrixX - 1) * .5f)
		{
			int xdist = (matrixX - 1) - xx;

			if (xdist < minVal)
			{
				minVal = xdist;
			}

		}
		else if (xx < minVal)
		{
			minVal = xx;
		}

		if (yy > (matrixY - 1) * .5f)
		{
			int ydist = (matrixY - 1) - yy;

			if (ydist < minVal)
			{
				minVal = ydist;
			}

		}
		else if (yy < minVal)
		{
			minVal = yy;
		}

		return (int)minVal;
	}

	/// <summary>
	/// Edge codes for a position outside the matrix: -1 left, -4 right, -2 below, -8 above, 0
	/// inside. X is tested first, so a corner outside on both axes reports only its X code.
	/// </summary>
	private int IsBorderOut(int xx, int yy)
	{
		if (xx < 0)
		{
			return -1;
		}
		else if (xx > matrixX - 1)
		{
			return -4;
		}
		else if (yy < 0)
		{
			return -2;
		}
		else if (yy > matrixY - 1)
		{
			return -8;
		}

		return 0;
	}

	/// <summary>
	/// Acts only on non-border nodes while side*dist is under radius. dist is faded by (totalLayers
	/// - position)/totalLayers and clamped so side*dist stays at or above
	/// -(positionValue*nodeStretch) times that fade: positionValue 3, nodeStretch .3 and ring 0
	/// give a floor of -0.9. The faded, clamped value is returned, and OnClothUpdate keeps it as
	/// ballNetDist for the centre node.
	/// </summary>
	float UpdateNode(int index, float dist, int position, float positionValue, float offset = 0)
	{
		if (positionValue > 0)//0 means that this corresponed to a border
		{
			if ((side * dist) < radius)//the node can be moved
			{

				dist *= ((totalLayers - position) / totalLayers);

				float maxNodeStrech = (-(positionValue * nodeStretch) * (totalLayers - position) / totalLayers);

				if ((dist * side) < maxNodeStrech)
				{
					dist = (maxNodeStrech) * side;
				}

				// Lerp starts at the target, so the small factor nodeInterpolation*fixedDeltaTime
				// keeps only that share of the current position; 0.02 puts the node 98% of the way
				// to its target.
				verts[index] = Vector3.Lerp(vertsOriginalPos[index] +
				Push(dist),
				verts[index], nodeInterpolation * Time.fixedDeltaTime);
			}
		}

		return dist;
	}

	/// <summary>
	/// from inital node given to all the sorrounding nodes
	/// </summary>
	private void ModifySorround(int xx, int yy)
	{
		// Ring i covers the rows yy ± i across size columns centred on xx, then the side columns
		// at xx ∓ i without their corners. Size follows Awake's schedule, so a ring is a full
		// square border only while i <= expantionLayerNodes. The visited node resting nearest the
		// ball becomes the next centre.
		int size = 3;

		float absDist = (transform.TransformPoint(vertsOriginalPos[closesNodeIndex]) - ball.transform.position).sqrMagnitude;

		int bestIndex = closesNodeIndex;

		sideXCounter = sideYCounter = 0;

		for (int i = 1; size > 1; i++)
		{
			int xref = ((int)(size * .5f));

			for (int k = -1; k < 2; k += 2)
			{


				for (int j = 0; j < size; j++)
				{
					int newX = xx - xref + j;
					int newY = yy + i * k;

					int convValue = GetConvertedIndex(newX, newY);

					if (convValue >= 0)
					{
						float dist = UpdateNode(convValue, ballNetDist, i, NodePositionValue(newX, newY));

						var distBall = (transform.TransformPoint(vertsOriginalPos[convValue]) - ball.transform.position).sqrMagnitude;

						if (distBall < absDist)
						{
							absDist = distBall;

							bestIndex = convValue;

						}
					}
					else
					{
						PushFromSide(convValue);
					}
				}

				for (int j = 1; j < size - 1; j++)
				{
					int newX = xx - i * k;
					int newY = yy - xref + j;

					int convValue = GetConvertedIndex(newX, newY);

					if (convValue >= 0)
					{
						float dist = UpdateNode(convValue, ballNetDist, i, NodePositionValue(newX, newY));

						var distBall = (transform.TransformPoint(vertsOriginalPos[convValue]) - ball.transform.position).sqrMagnitude;

						if (distBall < absDist)
						{
							absDist = distBall;

							bestIndex = convValue;

						}
					}
					else
					{
						PushFromSide(convValue);
					}
				}
			}

			if (i < expantionLayerNodes)
			{
				size += 2;

			}
			else
			{
				size -= 2;
			}

		}

		closesNodeIndex = bestIndex;

		PushBallSideways();

	}

	/// <summary>
	/// Same Lerp form as UpdateNode, but it starts at the rest position: interpolation 0 snaps
	/// every vertex to rest, which Disable relies on.
	/// </summary>
	private void RelaxNodes(float interpolation)
	{
		for (int i = verts.Length - 1; i >= 0; i--)
		{

			verts[i] = Vector3.Lerp(vertsOriginalPos[i], verts[i], interpolation * Time.fixedDeltaTime);
		}
	}

	private int GetBallLevel(int xx, int yy)
	{
		int lvl = xx;
		int dist = matrixX - 1 - xx % (matrixX);

		if (dist < lvl)
		{
			lvl = dist;
		}

		if (yy < lvl)
		{
			lvl = yy;
		}

		dist = (matrixY - 1) - yy % (matrixY);

		if (dist < lvl)
		{
			lvl = dist;
		}

		if (lvl > expantionLayerNodes)
		{
			lvl = expantionLayerNodes;
		}

		return lvl;
	}

	/// <summary>
	/// Runs only while ballNetDist is at most 0. Each tally adds velocity along the net's right (X)
	/// or forward (Y) axis, scaled by pushSideStr and frame time, so a tally of -2 pushes twice as
	/// hard toward -right.
	/// </summary>
	private void PushBallSideways()
	{
		if (ballNetDist <= 0)
		{
			if (sideXCounter != 0)
			{
				ballRB.velocity += transform.right * pushSideStr * Time.deltaTime * sideXCounter;
			}

			if (sideYCounter != 0)
			{
				ballRB.velocity += transform.forward * pushSideStr * Time.deltaTime * sideYCounter;
			}
		}
	}

	private void PushFromSide(int index)
	{
		switch (index)
		{
			case (-1):
				sideXCounter--;
				break;

			case (-4):
				sideXCounter++;
				break;

			case (-2):
				sideYCounter--;
				break;

			case (-8):
				sideYCounter++;
				break;
		}
	}

	/// <summary>
	/// Gives the row-major index y*matrixX + x, or IsBorderOut's negative edge code. An index at or
	/// past vertLen also returns -1.
	/// </summary>
	private int GetConvertedIndex(int x, int y)
	{

		int check = IsBorderOut(x, y);

		if (check < 0)
		{
			return check;
		}

		int value = y * matrixX + x;

		if (value >= vertLen)
		{
			value = -1;
		}

		return value;
	}

	protected override void Enable()
	{
		// The delegate comparison ignores repeat triggers while OnClothUpdate is installed.
		// base.Enable must run so base.FixedUpdate has an action, and the nearest node must be
		// found before getSide, which reads closesNodeIndex.
		if (coordinateDelegate != OnClothUpdate)
		{
			base.Enable();

			closesNodeIndex = GetClosesNodeIndex();

			side = getSide();

			coordinateDelegate = OnClothUpdate;

			isEnable = true;

			brake = false;
		}
	}

	private int GetClosesNodeIndex()
	{
		float minDist = float.MaxValue;

		for (int i = vertLen - 1; i >= 0; i--)
		{
			float aux = (ball.transform.position - transform.TransformPoint(verts[i])).sqrMagnitude;

			if (aux < minDist)
			{
				minDist = aux;

				closesNodeIndex = i;
			}
		}

		return closesNodeIndex;
	}

	protected override void FixedUpdate()
	{
		coordinateDelegate();
	}

	private void OnClothUpdate()
	{

		RelaxNodes(nodeInterpolation);

		int xx = closesNodeIndex % matrixX;

		int yy = closesNodeIndex / matrixX;

		int ballLevel = GetBallLevel(xx, yy);

		AdjustBall(ballLevel);

		int index = NodePositionValue(xx, yy);

		var ohMyGodThisIsSooooooStupidWhyDoIDoIt = ballNetDist - enterOffset * (int)side;

		// Once the padded ball front is past the rest plane, the centre node is dragged with it
		// and ballNetDist takes the node's faded, clamped value.
		if ((ballNetDist * side) < 0)
		{
			ballNetDist = UpdateNode(closesNodeIndex, ballNetDist, 0, index, 0.5f * side);
		}

		if ((ballNetDist * side) < 0 && ballNetDist * side < verts[closesNodeIndex].y * side && !brake)//reaches the node (crossing):
		{

			// If the ball centre has gone past the centre node along the axis, its axis velocity
			// becomes aux times expulsionOnTraspassingNode and the ball is moved back by aux onto
			// the node.
			var aux = returnCurrentAxisValue(ball.transform.position) - returnCurrentAxisValue(transform.TransformPoint(verts[closesNodeIndex]));

			if (aux * side < 0)
			{

				//ball pushing n stuff
				ballRB.velocity = GetComplementaryVector(ballRB.velocity) + currentAxis * aux * expulsionOnTraspassingNode;

				ball.transform.position += currentAxis * aux * -1f;
			}

			// aux2 is the node's rest y minus ballNetDist. Velocity toward that difference, scaled
			// by brakeForce, is added when it is under radius or the ball is not already moving
			// along its sign.
			var aux2 = (vertsOriginalPos[closesNodeIndex].y) - ballNetDist;

			if (aux2 != 0)
			{
				if (Mathf.Abs(aux2) < radius || Vector3.Dot(ballRB.velocity.normalized, currentAxis * Mathf.Abs(aux2) / (aux2)) <= 0)
				{
					ballRB.velocity += currentAxis * aux2 * Time.fixedDeltaTime * brakeForce;
				}
			}

		}

		if ((ballNetDist * side) < 0)
		{
			ModifySorround(xx, yy);
		}

		base.FixedUpdate();

		if (ballNetDist * side > radius)
		{
			Disable();
		}
	}

	private bool IsOut(int ballLevel)
	{
		if (ballLevel == 0)
		{

			var center = GetComplementaryVector(transform.position);

			var hitPoint = GetComplementaryVector(transform.TransformPoint(vertsOriginalPos[closesNodeIndex]));

			var ballPoint = GetComplementaryVector(ball.transform.position);

			var posball = (center - hitPoint).sqrMagnitude;

			var posHitpoint = (center - ballPoint).sqrMagnitude + Mathf.Pow(radius + radius, 2);

			if (posball < posHitpoint)//idk if in the constructor is better to have the complementary axis as a single value either [0,0,1]|| [0,1,0]
			{
				return true;
			}
		}

		return false;
	}

	private Vector3 GetComplementaryVector(Vector3 v)
	{
		return Vector3.right * v.x * currentComplementaryAxis.x + Vector3.up * v.y * currentComplementaryAxis.y + Vector3.forward * v.z * currentComplementaryAxis.z;
	}

	/// <summary>
	/// A speed whose square exceeds 500 is rescaled to the fixed length below, keeping its
	/// direction. The empty action, the snap to rest and OnDisable's upload leave the net flat, and
	/// clearing isEnable lets the next trigger enable it again.
	/// </summary>
	public void Disable()
	{

		if (ballRB.velocity.sqrMagnitude > 500)
		{
			ballRB.velocity = ballRB.velocity.normalized * 22.3f;
		}

		coordinateDelegate = () => { };

		RelaxNodes(0);

		OnDisable();

		isEnable = false;
	}

	/// <summary>
	/// The ball's axis offset from the net origin, minus a margin of radius plus speed squared
	/// times radiusVelMultiplier on the ball's side. A ball 1.2 above with side 1, radius 1, speed²
	/// 10 and multiplier .01 gives 1.2 - 1.1 = 0.1.
	/// </summary>
	private void AdjustBall(int ballLevel)
	{
		ballNetDist = returnCurrentAxisValue(ball.transform.position) - returnCurrentAxisValue(transform.position) - (radius + (ballRB.velocity.sqrMagnitude) * radiusVelMultiplier) * side;
	}

	private void OnTriggerStay(Collider other)
	{
		if (!isEnable && other.gameObject.CompareTag("Ball"))
		{

			Enable();

		}
	}

	private void OnTriggerEnter(Collider other)
	{
		if (!isEnable && other.gameObject.CompareTag("Ball"))
		{

			Enable();

		}
	}
}
