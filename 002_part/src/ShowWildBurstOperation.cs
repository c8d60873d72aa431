/*
 * Plays a burst transition at each point of the wild burst mechanic, then spawns win VFX over the
 * cells of the burst shape around that point. Points are handled one at a time, and each gets its
 * own copy of the transition on its reel. Either a fixed spawn interval or the end of that
 * transition gates the VFX and the next point. Spawned VFX are passed to the WildBurstFeatureView,
 * and its recorded points keep a cell from getting a second effect.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class ShowWildBurstOperation : MachineViewOperation
{
    #region Properties

    private Engine.WildBurstDisplayMechanic DisplayMechanic { get; set; }

    private List<SimpleTransition> TransitionInstances { get; set; }
    /// <summary>
    /// Index of the next transition instance to destroy; each completion callback advances it.
    /// </summary>
    private int TransitionIndex { get; set; }

    #endregion

    #region Constructor

    public ShowWildBurstOperation(
        SimpleMachineView view,
        Engine.WildBurstDisplayMechanic displayMechanic
    ): base(view)
    {
        DisplayMechanic = displayMechanic;
        TransitionInstances = new List<SimpleTransition>();
        TransitionIndex = 0;
    }

    #endregion

    #region Operation

    private WildBurstFeatureView m_featureView { get; set; }

    protected override IEnumerator Process()
    {
        if (DisplayMechanic == null)
        {
            yield break;
        }

        m_featureView = View.GetComponent<WildBurstFeatureView>();
        if (m_featureView == null)
        {
			yield break;
        }

        // The feature view's BurstTransition serves as a template and is cloned for each point.
        SimpleTransition transition = m_featureView.BurstTransition;
        if (transition == null)
        {
            yield break;
        }

        foreach (Engine.Point point in DisplayMechanic.Points)
        {
            SimpleReelView reelView = View.Reels[point.X];
            SimpleTransition transitionInstance = Object.Instantiate<SimpleTransition>(transition);
            transitionInstance.gameObject.SetActive(true);
            transitionInstance.gameObject.transform.parent = reelView.transform;
            transitionInstance.gameObject.transform.localPosition = Vector3.zero;
            Vector3 animationPosition = transitionInstance.gameObject.transform.localPosition;
            // Places the clone at the stop position of the point's row on that reel, with x and z
            // left at the reel's origin.
            animationPosition.y = reelView.GetVisibleStopPosition(point.Y);
            transitionInstance.gameObject.transform.localPosition = animationPosition;
            TransitionInstances.Add(transitionInstance);
            bool finishedAnimation = false;
            transitionInstance.OnComplete = delegate()
            {
                finishedAnimation = true;
                // The callback destroys the instance at TransitionIndex, not necessarily its own.
                // These are the same instance when transitions complete in the order they were
                // triggered.
                SimpleTransition instance = TransitionInstances[TransitionIndex];
                if (instance != null)
                {
                    Object.Destroy(instance.gameObject);
                    TransitionIndex++;
                }
            };
            transitionInstance.Trigger();
            // With a positive interval, the VFX and the next point follow after that delay even if
            // the transition is still running. Otherwise the loop waits frame by frame for this
            // transition's callback.
            if (m_featureView.SpawnInterval > 0)
            {
                yield return new WaitForSeconds(m_featureView.SpawnInterval);
            }
            else
            {
                while (!finishedAnimation)
                {
                    yield return null;
                }
            }
            SpawnWildVFX(reelView, point);
        }
	}

	private void SpawnWildVFX(SimpleReelView reelView, Engine.Point point)
	{
		// Spawn VFX
		string path = View.Root.MachineName + "Animations/VFX_Win_" + DisplayMechanic.WildSymbol.ArtAsset.Replace("symbol_", string.Empty);
		GameObject prefab = View.LoadAsset<GameObject>(path);

		int width = DisplayMechanic.Shape.Width;
		int height = DisplayMechanic.Shape.Height;

		// UseSingleVFX reduces the loop to the point's own cell, which still needs the shape's
		// (0,0) entry set.
		if(DisplayMechanic.UseSingleVFX == true)
		{
			width = 1;
			height = 1;
		}

        for (int y = 0; y < height; ++y)
        {
            for (int x = 0; x < width; ++x)
            {
				// Shape offsets are added to the point, so a 3x3 shape at point (2,1) covers cells
				// (2,1) to (4,3).
				Engine.Point cell = new Engine.Point(x + point.X, y + point.Y);
                // Cells past the last reel or the last visible row get no VFX, and neither do
                // cells already listed in the feature view's WildBurstVFXPoints.
                if (DisplayMechanic.Shape.Grid[x, y] == true 
					&& cell.X < View.Machine.Config.ReelCount 
					&& cell.Y < View.Machine.Config.VisibleSymbolsPerReel
					&& m_featureView.WildBurstVFXPoints.Contains(cell) == false)
                {
					reelView = View.Reels[cell.X];
					float stopPosition = reelView.GetVisibleStopPosition(cell.Y);

                    GameObject element = Util.InstantiateOnParent(prefab, reelView.transform);

                    foreach(Renderer renderer in element.GetComponentsInChildren<Renderer>())
                    {
                        renderer.sortingOrder = View.WinningSymbolSortOrderOverride;
                    }

                    Vector3 elementPosition = element.transform.localPosition;
					elementPosition.x = 0;
                    elementPosition.y = stopPosition;
					elementPosition.z = reelView.transform.localPosition.z - 3;
                    element.transform.localPosition = elementPosition;

                    if (element != null && UserManager.Instance.GetExperiment("ForceStaticSymbols") > 0)
                    {
                        SymbolAnimation symbolAnimation = element.GetComponent<SymbolAnimation>();
                        if (symbolAnimation != null)
                        {
                            symbolAnimation.MakeStatic(true, true);
                        }
                    }

                    View.PutGameObjectInSymbolSortOrder(element);
					m_featureView.AddVFX(element, cell);
                }
            }
        }
    }

    #endregion
}
