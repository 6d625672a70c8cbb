/*
 * Trigger callbacks on a train's hit sphere respond to the tag of the collider they touch. Player
 * numbers are parsed from the grandparent name of this object and of the other collider, checked
 * against 1 to 8, and used one below as indexes into cSystem.PrefMgr.GameData.PlayerInfo. Enter
 * shrinks the train and its particle for SP and e_SP status, hides or animates other players'
 * models, lifts objects at Pass and hides the own model in tunnels. Exit reverses these, and Stay
 * re-applies the scales on each physics step so a status or card change during an overlap still
 * takes effect.
 */
using UnityEngine;

public class cHitSphere : MonoBehaviour {

    /// <summary>
    /// Called by Unity when another collider starts overlapping this trigger. The BulletTrainHit
    /// test stands apart from the else-if chain that follows, but any return inside it ends the
    /// whole call.
    /// </summary>
    public void OnTriggerEnter(Collider other)
    {
        string layerName = LayerMask.LayerToName(other.gameObject.layer);

        // Handles a BulletTrainHit collider. The sizes set here are 0.3 for the Train child and
        // 0.3 for the particle; Exit and Stay treat 1.0 and 1.1 as the restored sizes.
        if (other.gameObject.tag == "BulletTrainHit")
        {
            int playerNo = 0;
            //	自身の親の親が「PlayerX」って名前なんでそこから取得する
            if (!int.TryParse(transform.parent.parent.name.Replace("Player", string.Empty), out playerNo))
            {
                Debug.LogWarning("文字=>数字の変換に失敗しました。 変換対象:" + transform.parent.parent.name);
                return;
            }

            // Nothing happens for numbers outside 1 to 8 or before
            // cSystem.CharacterMgr.m_HitStartFlg is set.
            if (playerNo > 0 && playerNo <= 8 && cSystem.CharacterMgr.m_HitStartFlg)
            {
               cPreferenceManager.cGameDataInfo.cStatusInfo Cstatus = cSystem.PrefMgr.GameData.PlayerInfo[playerNo - 1].Status;

               // The Train child shrinks only for SP or e_SP status and only when the card in use
               // is not Pacifier. Each iTween.ScaleTo call tweens the object over 0.5 seconds
               // instead of setting the scale at once.
               if( (Cstatus.type == (int)PrefType.SP || Cstatus.type == (int)PrefType.e_SP) &&  Cstatus.UseTrainType != (int)TRAIN.CardType.Pacifier)
               {
                   iTween.ScaleTo(transform.parent.Child("Train").gameObject, iTween.Hash("x", 0.3f, "y", 0.3f, "z", 0.3f,"time",0.5f));
               }
           
               // SP and e_SP use different particle paths: pacmon for SP, and pacmon_ijike for
               // e_SP.
               if (Cstatus.UseTrainType != (int)TRAIN.CardType.Pacifier)
               {
                   if (Cstatus.type == (int)PrefType.SP)
                   {
                       Transform Pacman = transform.parent.Child("Train/Train/TrainData/front/pacmon/Particle pacmon");
                       // A missing particle ends the whole callback, so none of the tagged
                       // branches below run on this call.
                       if (Pacman == null)
                       {
                           return;
                       }
                       iTween.ScaleTo(Pacman.gameObject, iTween.Hash("x", 0.3f, "y", 0.3f, "z", 0.3f, "time", 0.5f));

                   }
                   else if (Cstatus.type == (int)PrefType.e_SP)
                   {
                       Transform Pacman = transform.parent.Child("Train/Train/TrainData/front/pacmon_ijike/Particle pacmon");
                       if (Pacman == null)
                       {
                           return;
                       }
                       iTween.ScaleTo(Pacman.gameObject, iTween.Hash("x", 0.3f, "y", 0.3f, "z", 0.3f, "time", 0.5f));
                   }
               }


            }
        }
        // Handles contact with another player. The other player's number comes from the collider's
        // grandparent, and this train's own number comes from its own grandparent.
        if (other.gameObject.CompareTag("Player"))
        {
            Transform target = other.transform.parent.parent;
            int   TargetNo =0;
            int iNo = 0;
            //	自身の親の親が「PlayerX」って名前なんでそこから取得する
          
            if (!int.TryParse(target.name.Replace("Player", string.Empty), out TargetNo))
            {
                Debug.LogWarning("文字=>数字の変換に失敗しました。 変換対象:" + target.name);
                return;
            }

             if (!int.TryParse(transform.parent.parent.name.Replace("Player", string.Empty), out iNo))
            {
                Debug.LogWarning("文字=>数字の変換に失敗しました。 変換対象:" + transform.parent.parent.name);
                return;
            }
             int TrainNo= iNo;

            // Only TargetNo is range-checked here; TrainNo indexes PlayerInfo directly.
            if (TargetNo > 0 && TargetNo <= 8 && cSystem.CharacterMgr.m_HitStartFlg)
            {
                int Target = TargetNo;
                cPreferenceManager.cGameDataInfo.cStatusInfo Cstatus = cSystem.PrefMgr.GameData.PlayerInfo[TrainNo - 1].Status;
                cPreferenceManager.cGameDataInfo.cStatusInfo cTargetstatus = cSystem.PrefMgr.GameData.PlayerInfo[Target - 1].Status;
                // IsSP2 is true only when both statuses are numerically at or above PrefType.SP.
                bool IsSP2 = Cstatus.type >= (int)PrefType.SP && cTargetstatus.type >= (int)PrefType.SP ? true : false;
                // A target in SP status that is not in the IsSP2 case plays its "attack"
                // animation. It is also hidden when this train is e_SP.
                if (cTargetstatus.type == (int)PrefType.SP && !IsSP2)
                {
                    if (Cstatus.type == (int)PrefType.e_SP)
                    {
                        cSystem.CharacterMgr.HideModel(TargetNo);
                    }
                    // The Animator is looked up under the other collider's parent at
                    // "Train/Train". If none is found, the attack flag is skipped.
                    Animator ani =other.transform.parent.GetComponentInChild<Animator>("Train/Train");
                    if (ani != null)
                    {
                    ani.SetBool("attack",true);
                    }

                }
                else if (!(Cstatus.type == (int)PrefType.SP && cTargetstatus.type == (int)PrefType.normal))
                {
                    // This branch runs in every case except own SP against a normal target, which
                    // changes nothing. When either side is e_SP, the target is hidden only if both
                    // types match. Otherwise, for example when both are normal or both are SP, the
                    // target is always hidden.
                    if (Cstatus.type == (int)PrefType.e_SP || cTargetstatus.type == (int)PrefType.e_SP)
                    {

                        if (Cstatus.type == cTargetstatus.type)
                        {
                            cSystem.CharacterMgr.HideModel(TargetNo);
                        }
                    }
                    else
                    {
                        cSystem.CharacterMgr.HideModel(TargetNo);
                    }

                }
            }
        }
        else if (other.gameObject.CompareTag("Pass"))
        {
            // The Pass case runs without checking m_HitStartFlg. It lifts the other object's root
            // to y 0.5 unless the operated player is set to stop at the next station.
            if (!cSystem.CharacterMgr.GetNextStationStopFlag(cSystem.CharacterMgr.OperatePlayerIndex))
            {
                iTween.MoveTo(other.gameObject.transform.root.gameObject, iTween.Hash("y", 0.5f, "time", 0.5f));
            }
        }
        else if (other.gameObject.CompareTag("TunnelInHit"))
        {
            // On entering a tunnel, m_HitTunnelFlg is set and this train's own model is hidden.
            // TunnelOutHit undoes both.
            Transform target = other.transform.parent.parent;
            int iNo = 0;
            //	自身の親の親が「PlayerX」って名前なんでそこから取得する

            if (!int.TryParse(transform.parent.parent.name.Replace("Player", string.Empty), out iNo))
            {
                Debug.LogWarning("文字=>数字の変換に失敗しました。 変換対象:" + transform.parent.parent.name);
                return;
            }
            if (cSystem.CharacterMgr.m_HitStartFlg)
            {
                cSystem.CharacterMgr.m_HitTunnelFlg = true;
                cSystem.CharacterMgr.HideModel(iNo);
            }
        }
        else if (other.gameObject.CompareTag("TunnelOutHit"))
        {
            Transform target = other.transform.parent.parent;
            int iNo = 0;
            //	自身の親の親が「PlayerX」って名前なんでそこから取得する

            if (!int.TryParse(transform.parent.parent.name.Replace("Player", string.Empty), out iNo))
            {
                Debug.LogWarning("文字=>数字の変換に失敗しました。 変換対象:" + transform.parent.parent.name);
                return;
            }
            if (cSystem.CharacterMgr.m_HitStartFlg)
            {
                // ActiveModel runs before m_HitTunnelFlg is cleared, which is the reverse of the
                // order used on tunnel entry.
                cSystem.CharacterMgr.ActiveModel(iNo);
                cSystem.CharacterMgr.m_HitTunnelFlg = false;
            }
            
        }
    }

    /// <summary>
    /// Called by Unity when an overlap ends. It restores the sizes and visibility that
    /// OnTriggerEnter changed.
    /// </summary>
    public void OnTriggerExit(Collider other)
    {
        string layerName = LayerMask.LayerToName(other.gameObject.layer);
        if (other.gameObject.tag == "BulletTrainHit")
        {
            int playerNo = 0;
            //	自身の親の親が「PlayerX」って名前なんでそこから取得する
            if (!int.TryParse(transform.parent.parent.name.Replace("Player", string.Empty), out playerNo))
            {
                Debug.LogWarning("文字=>数字の変換に失敗しました。 変換対象:" + transform.parent.parent.name);
                if (transform.parent.parent.name == "trainObject")
                {
                    float scale = transform.parent.Child("Train").gameObject.transform.localScale.x;
                    // The restore runs only when the Train x scale is exactly 0.3, which is the
                    // end value of the shrink tween. The particle path is tried with pacmon first,
                    // then pacmon_ijike.
                    if (scale == 0.3f)
                    {
                        iTween.ScaleTo(transform.parent.Child("Train").gameObject, iTween.Hash("x", 1.0f, "y", 1.0f, "z", 1.0f, "time", 0.5f));
                        Transform Pacman = transform.parent.Child("Train/Train/TrainData/front/pacmon/Particle pacmon");
                        if (Pacman != null)
                        {
                            iTween.ScaleTo(Pacman.gameObject, iTween.Hash("x", 1.1f, "y", 1.1f, "z", 1.1f, "time", 0.5f));
                        }
                        else
                        {
                            Pacman = transform.parent.Child("Train/Train/TrainData/front/pacmon_ijike/Particle pacmon");
                            if (Pacman != null)
                            {
                                iTween.ScaleTo(Pacman.gameObject, iTween.Hash("x", 1.1f, "y", 1.1f, "z", 1.1f, "time", 0.5f));
                            }
                        }
                    }
                }
                return;
            }
            int TargetNo = playerNo;
            if (playerNo > 0 && playerNo <= 8 && cSystem.CharacterMgr.m_HitStartFlg)
            {
                // The Train child is reset to 1.0 for any status. The particle is reset only for
                // SP or e_SP, each on its own path.
                iTween.ScaleTo(transform.parent.Child("Train").gameObject, iTween.Hash("x", 1.0f, "y", 1.0f, "z", 1.0f, "time", 0.5f));
                cPreferenceManager.cGameDataInfo.cStatusInfo cTargetstatus = cSystem.PrefMgr.GameData.PlayerInfo[TargetNo - 1].Status;

                if (cTargetstatus.type == (int)PrefType.SP)
                {
                    Transform Pacman = transform.parent.Child("Train/Train/TrainData/front/pacmon/Particle pacmon");
                    if (Pacman != null)
                    {
                        iTween.ScaleTo(Pacman.gameObject, iTween.Hash("x", 1.1f, "y", 1.1f, "z", 1.1f, "time", 0.5f));
                    }

                }
                else if (cTargetstatus.type == (int)PrefType.e_SP)
                {
                    Transform Pacman = transform.parent.Child("Train/Train/TrainData/front/pacmon_ijike/Particle pacmon");
                    if (Pacman != null)
                    {
                        iTween.ScaleTo(Pacman.gameObject, iTween.Hash("x", 1.1f, "y", 1.1f, "z", 1.1f, "time", 0.5f));
                    }
                }
            }
        }
        if (other.gameObject.CompareTag("Player"))
        {
            Transform target = other.transform.parent.parent;
            int TargetNo = 0;
            //	自身の親の親が「PlayerX」って名前なんでそこから取得する
            if (!int.TryParse(target.name.Replace("Player", string.Empty), out TargetNo))
            {
                Debug.LogWarning("文字=>数字の変換に失敗しました。 変換対象:" + target.name);
            }

            if (TargetNo > 0 && TargetNo <= 8 && cSystem.CharacterMgr.m_HitStartFlg)
            {

                // Shows the target model again that contact in OnTriggerEnter may have hidden. It
                // runs whether or not that model was hidden.
                cSystem.CharacterMgr.ActiveModel(TargetNo);
            }
        }
        else if (other.gameObject.CompareTag("Pass"))
        {
            // Returns this object's root to y 0.0, while the Pass branch on enter moved the other
            // collider's root.
            iTween.MoveTo(gameObject.transform.root.gameObject, iTween.Hash("y", 0.0f, "time", 0.5f));
        }
    }

    /// <summary>
    /// Called by Unity on each physics step while the overlap lasts. It compares current scales
    /// with the restored values 1.0 and 1.1, so it only starts a tween once the object is at rest
    /// size. A tween still in progress matches neither value and falls to the else paths.
    /// </summary>
    public void OnTriggerStay(Collider other)
    {
        string layerName = LayerMask.LayerToName(other.gameObject.layer);
        if (other.gameObject.tag == "BulletTrainHit")
        {
            int playerNo = 0;
            //	自身の親の親が「PlayerX」って名前なんでそこから取得する
            if (!int.TryParse(transform.parent.parent.name.Replace("Player", string.Empty), out playerNo))
            {
                Debug.LogWarning("文字=>数字の変換に失敗しました。 変換対象:" + transform.parent.parent.name);
                return;
            }

            if (playerNo > 0 && playerNo <= 8 && cSystem.CharacterMgr.m_HitStartFlg)
            {
                cPreferenceManager.cGameDataInfo.cStatusInfo Cstatus = cSystem.PrefMgr.GameData.PlayerInfo[playerNo - 1].Status;
                float scale = transform.parent.Child("Train").gameObject.transform.localScale.x;
                // The Train child at full size 1.0 with SP or e_SP status and no Pacifier card is
                // shrunk to 0.3. When the scale is not 1.0 and the card is Pacifier, it is grown
                // back to 1.0.
                if (scale == 1.0f)
                {
                    if (Cstatus.type == (int)PrefType.SP || Cstatus.type == (int)PrefType.e_SP)
                    {
                        if (Cstatus.UseTrainType != (int)TRAIN.CardType.Pacifier)
                        {
                            iTween.ScaleTo(transform.parent.Child("Train").gameObject, iTween.Hash("x", 0.3f, "y", 0.3f, "z", 0.3f, "time", 0.5f));
                        }

                    }
                }
                else if (Cstatus.type == (int)PrefType.SP || Cstatus.type == (int)PrefType.e_SP)
                {
                    if (Cstatus.UseTrainType == (int)TRAIN.CardType.Pacifier)
                    {
                        iTween.ScaleTo(transform.parent.Child("Train").gameObject, iTween.Hash("x", 1.0f, "y", 1.0f, "z", 1.0f, "time", 0.5f));
                    }
                }


                
                {
                    // Pacmanscale stays 0 for statuses other than SP and e_SP, so those statuses
                    // reach only the Pacifier branch below, which then does nothing.
                    float Pacmanscale=0;
                    if (Cstatus.type == (int)PrefType.SP)
                    {
                        Transform Pacman = transform.parent.Child("Train/Train/TrainData/front/pacmon/Particle pacmon");
                        if (Pacman == null)
                        {
                            return;
                        }
                        Pacmanscale = Pacman.gameObject.transform.localScale.x;
                    }
                    else if (Cstatus.type == (int)PrefType.e_SP)
                    {
                        Transform Pacman = transform.parent.Child("Train/Train/TrainData/front/pacmon_ijike/Particle pacmon");
                        if (Pacman == null)
                        {
                            return;
                        }
                        Pacmanscale = Pacman.gameObject.transform.localScale.x;
                    }


                    // A particle at its rest size 1.1 is shrunk to 0.3 unless the card is
                    // Pacifier. A missing particle on any path ends the callback.
                    if (Pacmanscale == 1.1f)
                    {
                        if (Cstatus.UseTrainType != (int)TRAIN.CardType.Pacifier)
                        {
                            if (Cstatus.type == (int)PrefType.SP)
                            {
                                Transform Pacman = transform.parent.Child("Train/Train/TrainData/front/pacmon/Particle pacmon");
                                if (Pacman == null)
                                {
                                    return;
                                }
                                iTween.ScaleTo(Pacman.gameObject, iTween.Hash("x", 0.3f, "y", 0.3f, "z", 0.3f, "time", 0.5f));

                            }
                            else if (Cstatus.type == (int)PrefType.e_SP)
                            {
                                Transform Pacman = transform.parent.Child("Train/Train/TrainData/front/pacmon_ijike/Particle pacmon");
                                if (Pacman == null)
                                {
                                    return;
                                }
                                iTween.ScaleTo(Pacman.gameObject, iTween.Hash("x", 0.3f, "y", 0.3f, "z", 0.3f, "time", 0.5f));

                            }
                        }
                    }
                    else
                    {
                        // Any other particle size, including mid-tween, is grown back to 1.1 only
                        // when the card in use is Pacifier. For example, a particle at 0.3 whose
                        // player switches to Pacifier returns to 1.1 during the next Stay call.
                        if (Cstatus.UseTrainType == (int)TRAIN.CardType.Pacifier)
                        {
                            if (Cstatus.type == (int)PrefType.SP)
                            {
                                Transform Pacman = transform.parent.Child("Train/Train/TrainData/front/pacmon/Particle pacmon");
                                if (Pacman == null)
                                {
                                    return;
                                }
                                iTween.ScaleTo(Pacman.gameObject, iTween.Hash("x", 1.1f, "y", 1.1f, "z", 1.1f, "time", 0.5f));

                            }
                            else if (Cstatus.type == (int)PrefType.e_SP)
                            {
                                Transform Pacman = transform.parent.Child("Train/Train/TrainData/front/pacmon_ijike/Particle pacmon");
                                if (Pacman == null)
                                {
                                    return;
                                }
                                iTween.ScaleTo(Pacman.gameObject, iTween.Hash("x", 1.1f, "y", 1.1f, "z", 1.1f, "time", 0.5f));

                            }

                        }
                    }
                }
            }
        }

    }
}
