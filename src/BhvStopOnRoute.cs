/*
 * Lays out a train's stops as a horizontal row of station markers inside a scroll view. The public
 * setup takes a train card and passes its stop ids to the private setup. The private setup clears
 * earlier markers, then places one prefab per station 110 units apart and centred on zero. The
 * first stop uses the start prefab, the last uses the end prefab, and the rest use the stop
 * prefab. Each marker gets its name written vertically. Stations listed in idDests also get a
 * destination marker, and for session types 6, 7 and 8 that marker loads an image chosen from the
 * parallel rare array. Finally the route line and content widths are sized to the row, and the
 * view is scrolled to its left edge.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Text;

public class BhvStopOnRoute : MonoBehaviour
{
	[SerializeField]
	private GameObject PFB_始発 = null;
	[SerializeField]
	private GameObject PFB_終着 = null;
	[SerializeField]
	private GameObject PFB_停車 = null;
	[SerializeField]
	private GameObject PFB_目的地 = null;
    [SerializeField]
    private GameObject PFB_駅名 = null;
    [SerializeField]
    private ScrollRect _scrlRect = null;
    [SerializeField]
    private RectTransform _rtm線 = null;
	[SerializeField]
	private Transform ShowRoute;

	public void setup( cServerConnectManager.cTrainCardData mstTrain, int[] idDests, int sessions_type, int[] rare )
	{
		setup(mstTrain.Stop_station_ids(), idDests, sessions_type, rare );
	}

    /// <summary>
    /// Makes a name read top to bottom by putting a newline after every character. It swaps "ー" for
    /// "｜" and stops at the first "(", so "ab(c)" becomes "a\nb\n". The capacity allows one
    /// character plus one newline per source character.
    /// </summary>
    private static string 縦化(string src)
    {
        var sb = new StringBuilder(src.Length * 2 + 1);
        for (int i = 0; i < src.Length; i++)
        {
            if (src[i].ToString() == "ー")
            {
                sb.Append("｜");
            }
            else if (src[i].ToString() == "(")
            {
                // Stops before appending a newline, so nothing from the parenthesis onward appears
                // and the text ends with the newline of the previous character.
                break;
            }
            else
            {
                sb.Append(src[i]);
            }
            sb.Append('\n');
        }
        return sb.ToString();
    }
	private void setup( int[] stations, int[] idDests, int sessions_type, int[] rare )
    {
		// Markers from an earlier call are cleared from the children of the child named Content.
		// The loop starts at index 1, so the first child, such as the route line, is kept.
		RectTransform content = base.transform.Child("Content") as RectTransform;
		for (int i = 1; i < content.childCount; i++)
        {
			Destroy ( content.GetChild (i).gameObject );
		}

        // The row spans from the first marker to the last. With 5 stations, len is 440 and x is
        // -220, so the markers sit at -220, -110, 0, 110 and 220.
        float len = (stations.Length - 1) * 110;
        float x = -len / 2;
        GameObject objFirst = null;
        GameObject objLast = null;

		int idxFirst = 0;
		int idxLast = stations.Length - 1;

        for (int i = 0; i < stations.Length; i++ ) {
			// An id of 0 hides the line and ShowRoute and leaves at once. Markers already made in
			// this call stay, and the line and content sizes are not updated.
			if (stations [i] == 0) {
				_rtm線.gameObject.SetActive (false);
				if(ShowRoute!=null)
					ShowRoute.SafeSetActivate (false);
				return;
			}
			// Runs once per valid station, so a route with no zero ids leaves the line and
			// ShowRoute visible.
			_rtm線.gameObject.SetActive (true);
			if(ShowRoute!=null)
				ShowRoute.SafeSetActivate (true);

			cServerConnectManager.cStationData station = cSystem.DatabaseMgr.GetStationInfo (stations [i]);
			// IndexOf finds only the first match, so if idDests holds an id twice, the rarity is
			// taken from its first position.
			bool isDest = System.Array.IndexOf (idDests, station.id) >= 0;

            GameObject curPfb = null;
            // With a single station, index 0 is both first and last, and the start prefab is used.
            if (i == idxFirst)
            {
                curPfb = PFB_始発;
            }
            else if (i == idxLast)
            {
                curPfb = PFB_終着;
            }
            else
            {
                curPfb = PFB_停車;
            }

            GameObject station_obj = (GameObject)Instantiate(curPfb);
            // false keeps the prefab's local layout instead of its world position when parenting
            // under the scroll content.
            station_obj.transform.SetParent(_scrlRect.content, false);
            station_obj.transform.localPosition = new Vector3(x + i * 110, 0f, 0f);

			Text name = station_obj.GetComponentInChild<Text> ("TXT_Name");
			name.text = 縦化 (station.station_name );

            if (isDest)
            {
                // idDests and rare are parallel arrays. Here the rarity picks a letter from a
                // three-entry table, so rare must be 0, 1 or 2 for the asset name to build.
                if(sessions_type == 6)
                {
                    string[] alph = new string[]{ "r", "s", "g"};

                    int idxDest = System.Array.IndexOf( idDests, station.id );

                    string asset_bundle = "maingame/present_img";
                    string asset_name = "present_" + alph[ rare[ idxDest ] ];
                    GameObject goDest = GameObject.Instantiate( PFB_目的地 );
                    goDest.transform.SetParent( station_obj.transform, false );

                    // The destination marker sits up and to the right of its station marker.
                    goDest.transform.SetLocalPosition( new Vector3(38.0f, 100.0f, 0.0f) );

                    cGraphicAutoBind gab = goDest.GetComponent<cGraphicAutoBind>();
                    // An existing binder on the prefab is reused only if it already points at the
                    // same bundle and asset; otherwise a new binder is created for this image.
                    if( gab == null || gab.AssetBundleName != asset_bundle || gab.AssetName != asset_name )
                    {
                        gab = cGraphicAutoBind.Create(
                            goDest,
                            asset_bundle,
                            asset_name,
                            null,
                            true
                            );
                    }

					// The image size is unknown until the asset loads, so the graphic is resized
					// to its native size in the load callback.
					gab.OnLoadFinished = delegate() { 
						Graphic graphic = goDest.GetComponent<Graphic>();
                        if (graphic != null) {
							graphic.SetNativeSize();
						}
					};
                }
                else if(sessions_type == 7)
                {
                    int idxDest = System.Array.IndexOf( idDests, station.id );
                    // A negative rarity falls through to a plain destination marker with no image,
                    // left at the prefab's own position.
                    if (rare[idxDest] >= 0 )
                    {
                        string[] alph = new string[] { "b", "s", "g" };

                        string asset_bundle = "maingame/pass_img";
                        string asset_name = "pass_" + alph[rare[idxDest] ];
                        GameObject goDest = GameObject.Instantiate(PFB_目的地);
                        goDest.transform.SetParent(station_obj.transform, false);

                        goDest.transform.SetLocalPosition(new Vector3(38.0f, 100.0f, 0.0f));

                        cGraphicAutoBind gab = goDest.GetComponent<cGraphicAutoBind>();
                        if (gab == null || gab.AssetBundleName != asset_bundle || gab.AssetName != asset_name)
                        {
                            gab = cGraphicAutoBind.Create(
                                goDest,
                                asset_bundle,
                                asset_name,
                                null,
                                true
                                );
                        }
						gab.OnLoadFinished = delegate() { 
							Graphic graphic = goDest.GetComponent<Graphic>();
							if (graphic != null) {
								graphic.SetNativeSize();
							}
						};
                    }
                    else
                    {
                        GameObject goDest = GameObject.Instantiate(PFB_目的地);
                        goDest.transform.SetParent(station_obj.transform, false);
                    }
                }
                else if( sessions_type == 8 )
                {
                    int idx_dest = System.Array.IndexOf( idDests, station.id );
                    if (rare[idx_dest] >= 0 )
                    {
                        string asset_bundle = "maingame/ev_hart_img";
                        // Unlike types 6 and 7, the rarity number goes into the asset name as is,
                        // so a rarity of 2 gives "ev_hart_2".
                        string asset_name = "ev_hart_" + rare[idx_dest];

                        GameObject go_dest = GameObject.Instantiate(PFB_目的地);
                        go_dest.transform.SetParent(station_obj.transform, false);

                        go_dest.transform.SetLocalPosition(new Vector3(38.0f, 100.0f, 0.0f));

                        cGraphicAutoBind gab = go_dest.GetComponent<cGraphicAutoBind>();
                        if (gab == null || gab.AssetBundleName != asset_bundle || gab.AssetName != asset_name)
                        {
                            gab = cGraphicAutoBind.Create(
                                go_dest,
                                asset_bundle,
                                asset_name,
                                null,
                                true
                                );
                        }
						gab.OnLoadFinished = delegate() { 
							Graphic graphic = go_dest.GetComponent<Graphic>();
							if (graphic != null) {
								graphic.SetNativeSize();
							}
						};
                    }
                    else
                    {
                        GameObject go_dest = GameObject.Instantiate(PFB_目的地);
                        go_dest.transform.SetParent(station_obj.transform, false);
                    }
                }
                else
                {
                    // Every other session type shows only the plain destination marker.
                    GameObject goDest = GameObject.Instantiate(PFB_目的地);
                    goDest.transform.SetParent(station_obj.transform, false);
                }
            }

            if (i == idxFirst)
            {
                objFirst = station_obj;
            }
            else if (i == idxLast)
            {
                objLast = station_obj;
            }
        }

        // The line spans exactly from the first marker to the last. The content is 200 wider,
        // leaving room past both end markers when scrolling.
        _rtm線.sizeDelta = new Vector2(len, _rtm線.sizeDelta.y);
		var size = content.sizeDelta;
		content.sizeDelta = new Vector2( _rtm線.sizeDelta.x + 200, size.y );
        // 0 is the left end of the scroll range, so the first stop is shown.
        _scrlRect.horizontalNormalizedPosition = 0f;
    }
}
