/*
 * Builds and keeps the scene controllers for each non-disappeared animal in the user's data, and
 * for each patrol animal, parenting them under this transform. Every AnimalController goes into
 * exactly one of two lists, chosen by Define.Animal.IsLiveStock on its animal id. Initialize must
 * run first: it stores the dig callbacks that every later controller receives, rebuilds all
 * controllers, then applies Sierra visibility and the current time-and-weather patrol pattern.
 * ResetAnimals advances every model at the end of a day. CheckAnimalEvents scans one barn map and
 * fills ReadyAnimalEvents with dead, sick, birth and hatching candidates. The other public methods
 * either fan one call out to every animal or track which animals are chasing the player.
 */
using UnityEngine;
using System.Collections.Generic;

public class AnimalGroupController : MonoBehaviour {
    #region Serialized
    #endregion
    #region NonSerialized
    /// <summary>
    /// Livestock controllers. RemoveAnimalController uses the same IsLiveStock test as creation to
    /// pick the list to remove from, so an animal is always looked for in the list it was added to.
    /// </summary>
    private List<AnimalController> mLivestocks = new List<AnimalController>();
    private List<AnimalController> mDomesticAnimals = new List<AnimalController>();
    /// <summary>
    /// Only CheckAnimalEvents rebuilds this. Values are MonoBehaviour[] so that the HatchEgg entry
    /// can hold HatcheryController instances while every other key holds AnimalController
    /// instances.
    /// </summary>
    private Dictionary<Define.Animal.EventTypeEnum, MonoBehaviour[]> mReadyAnimalEvents = new Dictionary<Define.Animal.EventTypeEnum, MonoBehaviour[]>();
    /// <summary>
    /// Animals currently chasing the player. AddChasePlayerAnimal keeps entries unique, and
    /// CheckChasePlayerAnimal and EndAllChasingAnimals prune it; the capacity of 2 only presizes
    /// the list.
    /// </summary>
    private List<AnimalController> mChasePlayerAnimalList = new List<AnimalController>(2);
    private List<PatrolAnimalController> mPatrolAnimals = new List<PatrolAnimalController>();
    /// <summary>
    /// Invoked by ResetAnimals when at least one harvest gathering was spawned for an animal on the
    /// map the player is on.
    /// </summary>
    public event System.Action SpawnedGatheringCallback;
    /// <summary>
    /// Both delegates are stored by Initialize and passed into every AnimalController.Initialize
    /// call that CreateAnimalController makes, so AddAnimal needs Initialize to have run first.
    /// </summary>
    private System.Action<int> mDigActivateCallBack;
    private AnimalController.ChaseDigPointDelegate mGetDigTransform;
    #endregion
    #region Properties
    /// <summary>
    /// Returns the live dictionary, not a copy, so a held reference sees its contents replaced by
    /// the next CheckAnimalEvents call that passes the barn-map check.
    /// </summary>
    public Dictionary<Define.Animal.EventTypeEnum, MonoBehaviour[]> ReadyAnimalEvents { get { return mReadyAnimalEvents; } }
    #endregion

    /// <summary>
    /// Can be called again: the existing animal and patrol controllers are destroyed before the
    /// rebuild, so repeated calls do not stack duplicates.
    /// </summary>
    public void Initialize(System.Action<int> dig_activate_callback, AnimalController.ChaseDigPointDelegate get_dig_transform_delegate) {
        this.mDigActivateCallBack = dig_activate_callback;
        this.mGetDigTransform = get_dig_transform_delegate;
        while(mLivestocks.Count > 0) RemoveAnimalController(this.mLivestocks[0]);
        while(mDomesticAnimals.Count > 0) RemoveAnimalController(this.mDomesticAnimals[0]);
        // Models flagged IsDisappear get no controller, so they never show up in either list or in
        // lookups such as GetAnimalController.
        AnimalModel[] animals = SingletonMonoBehaviour<UserManager>.Instance.User.Animals;
        for(int i = 0; i < animals.Length; i++) {
            if(animals[i].IsDisappear) continue;
            CreateAnimalController(animals[i]);
        }
        // Runs only after every controller has been created; pregnant livestock then try to
        // reserve their hook.
        for(int i = 0; i < this.mLivestocks.Count; i++) {
            if(this.mLivestocks[i].AnimalModel.IsPregnant) this.mLivestocks[i].TryGetReserveHook();
        }
        // 巡回する動物
        for(int i = 0; i < this.mPatrolAnimals.Count; i++) GameObject.Destroy(this.mPatrolAnimals[i].gameObject);
        // GameObject.Destroy is deferred until the end of the frame, so the list is cleared here
        // to drop the references at once.
        this.mPatrolAnimals.Clear();
        var patrol_animals = SingletonMonoBehaviour<UserManager>.Instance.User.PatrolAnimals;
        for(int i = 0; i < patrol_animals.Length; i++) {
            // Patrol entries without master data are skipped entirely.
            if(patrol_animals[i].PatrolAnimalMaster == null) continue;
            // HACK ベル天候イベントが完了していない場合はシエラ作成しない
            if(patrol_animals[i].Id == Define.Animal.PATROL_ANIMAL_ID_SIERRA) {
                // Sierra gets a controller only once the join event has finished, and not when the
                // defection event has finished while the end event has not.
                if(!SingletonMonoBehaviour<UserManager>.Instance.User.FinishedEvent.CheckEventFinished(Define.Event.SIERRA_JOIN_EVENT_ID)) continue;
                if(!SingletonMonoBehaviour<UserManager>.Instance.User.FinishedEvent.CheckEventFinished(Define.Event.SIERRA_END_EVENT_ID) && SingletonMonoBehaviour<UserManager>.Instance.User.FinishedEvent.CheckEventFinished(Define.Event.SIERRA_DEFECTION_EVENT_ID)) continue;
            }
            CreatePatrolAnimalController(patrol_animals[i]);
        }
        // シエラ表示を更新
        SetupSierraActivate(false);
        // when_skipped is false here, so the newly created patrol animals start in the pattern for
        // the present hour, minute and weather.
        TimeModel time = SingletonMonoBehaviour<UserManager>.Instance.User.Time;
        Define.Weather.TypeEnum weather = SingletonMonoBehaviour<UserManager>.Instance.User.GetCurrentWeather();
        this.TryChangePatrolAnimalPattern(time.Hour, time.Minute, weather, false);
    }

    /// <summary>
    /// Only agents whose NavMeshAgentController is enabled are paused. Livestock and pets are
    /// paused through their agent controller, and patrol animals through their own Stay.
    /// </summary>
    public void Stay() {
        for(int i = 0; i < mLivestocks.Count; i++) {
            if(this.mLivestocks[i].NavMeshAgentController.IsEnabled()) {
                this.mLivestocks[i].NavMeshAgentController.Stay();
            }
        }
        for(int i = 0; i < mDomesticAnimals.Count; i++) {
            if(this.mDomesticAnimals[i].NavMeshAgentController.IsEnabled()) {
                this.mDomesticAnimals[i].NavMeshAgentController.Stay();
            }
        }
        for(int i = 0; i < this.mPatrolAnimals.Count; i++) {
            if(this.mPatrolAnimals[i].NavMeshAgentController.IsEnabled()) this.mPatrolAnimals[i].Stay();
        }
    }

    /// <summary>
    /// Mirrors Stay with the same enabled check. An agent that was disabled during Stay but enabled
    /// again is resumed here as well.
    /// </summary>
    public void Resume() {
        for(int i = 0; i < mLivestocks.Count; i++) {
            if(this.mLivestocks[i].NavMeshAgentController.IsEnabled()) {
                this.mLivestocks[i].NavMeshAgentController.Resume();
            }
        }
        for(int i = 0; i < mDomesticAnimals.Count; i++) {
            if(this.mDomesticAnimals[i].NavMeshAgentController.IsEnabled()) {
                this.mDomesticAnimals[i].NavMeshAgentController.Resume();
            }
        }
        for(int i = 0; i < this.mPatrolAnimals.Count; i++) {
            if(this.mPatrolAnimals[i].NavMeshAgentController.IsEnabled()) this.mPatrolAnimals[i].Resume();
        }
    }

    /// <summary>
    /// End-of-day pass. The per-livestock order is: feed, FinishDay, ResetFlags, grow up, spawn
    /// harvest gathering, then refresh visuals. Pets only get a warp, FinishDay, ResetFlags and a
    /// sick-effect check.
    /// </summary>
    public void ResetAnimals() 
    {
        TimeModel animal_time = SingletonMonoBehaviour<UserManager>.Instance.User.Time;
        AnimalModel animal;
        bool is_spawned_gathering = false;
        // 家畜
        for(int i = 0; i < mLivestocks.Count; i++)
        {
            // Feed is applied only when the animal is not grazing and ConsumeFeed succeeds for its
            // master id. With no feed left in stock, a non-grazing animal gets no Feed call for
            // the day.
            animal = mLivestocks[i].AnimalModel;
            // エサを与える
            if(!animal.IsGrazing && SingletonMonoBehaviour<UserManager>.Instance.User.Farm.ConsumeFeed(animal.Master.Id)) {
                animal.Feed(animal_time);
            }
            // 日が終了したときの処理
            animal.FinishDay(animal_time);
            // その日のフラグをリセット
            animal.ResetFlags();

            // 成長
            if(animal.IsGrowUp) {
                // After GrowUp the GameObject is renamed and the same model is passed to
                // SetAnimalModel again, so the controller picks up the grown state.
                animal.GrowUp();
                mLivestocks[i].name = animal.Name;
                mLivestocks[i].SetAnimalModel(animal);
            }
            
            // 収穫アクションを出現させる
            if(animal.GatheringId != -1 && animal.CanHarvest) {
                // Reached only when GatheringId is not -1 and CanHarvest is true. Quality falls
                // back to 1 when GetHarvestItem returns null. The player-map flag below is set
                // even if GetMap returned null and nothing was added.
                var item_model = animal.GetHarvestItem();
                var map_model = SingletonMonoBehaviour<UserManager>.Instance.User.Farm.GetMap(animal.CurrentMapId);
                if(map_model != null) map_model.AddDailyGathering(animal.GatheringId, animal.Position, item_model == null ? 1 : item_model.Quality);
                // 生成したアクションが配置されているマップにプレイヤーがいるなら通知する
                if(SingletonMonoBehaviour<UserManager>.Instance.User.CurrentMapId == animal.CurrentMapId) is_spawned_gathering = true;
            }
            // Visual checks run after the model changes above, so they reflect the post-harvest
            // and post-growth state.
            mLivestocks[i].CheckHarvestedState();
            mLivestocks[i].CheckSickEffect();
        }
        // ペット
        for(int i = 0; i < mDomesticAnimals.Count; i++)
        {
            animal = mDomesticAnimals[i].AnimalModel;
            // ペットはうろつかせるため毎日位置をリセットするが、ペットマイト広場にいるペットだけは位置を保持する
            MapModel map_model = SingletonMonoBehaviour<UserManager>.Instance.User.Farm.GetMap(animal.CurrentMapId);
            // A pet is warped back to its hook unless its map has AreaId 10. A map missing from
            // the farm also leads to a warp.
            if(map_model == null || map_model.Master.AreaId != 10) {
                mDomesticAnimals[i].WarpHookPosition();
            }
            // 日が終了したときの処理
            animal.FinishDay(animal_time);
            // その日のフラグをリセット
            animal.ResetFlags();
            mDomesticAnimals[i].CheckSickEffect();
        }
        // Fires at most once per call, after all livestock, however many gatherings were spawned.
        if(is_spawned_gathering) this.SpawnedGatheringCallback();
        // うろうろさせる前に孵化の進行度を進める
        SingletonMonoBehaviour<UserManager>.Instance.User.Farm.ProgressHatchEggs();
    }

    // 動物を追加する
    public AnimalController AddAnimal(int id, string nickname = null) {
        // The model is registered in user data before the controller is built. The nickname is
        // applied only when it is non-null.
        AnimalModel animal = SingletonMonoBehaviour<UserManager>.Instance.User.AddAnimal(id);
        if(nickname != null) animal.SetNickName(nickname);
        return CreateAnimalController(animal);
    }

    // 動物を削除する
    public void RemoveAnimal(AnimalController animal_controller) {
        // Removes the model from user data, then destroys the view. Initialize calls the private
        // RemoveAnimalController directly, so that path never touches user data.
        SingletonMonoBehaviour<UserManager>.Instance.User.RemoveAnimal(animal_controller.AnimalModel);
        RemoveAnimalController(animal_controller);
    }

    /// <summary>
    /// Matches AnimalModel.Id, searching livestock before pets. Returns null when nothing matches.
    /// </summary>
    public AnimalController GetAnimalController(int id) {
        for(int i = 0; i < mLivestocks.Count; i++) {
            if(mLivestocks[i].AnimalModel.Id == id) return mLivestocks[i];
        }
        for(int i = 0; i < mDomesticAnimals.Count; i++) {
            if(mDomesticAnimals[i].AnimalModel.Id == id) return mDomesticAnimals[i];
        }
        return null;
    }

    /// <summary>
    /// Matches AnimalModel.AnimalId rather than Id, and searches only the list IsLiveStock picks.
    /// Find returns the first match or null.
    /// </summary>
    public AnimalController GetAnimalControllerFromAnimalId(int animal_id) {
        List<AnimalController> animals = null;
        if(Define.Animal.IsLiveStock(animal_id)) {
            animals = this.mLivestocks;
        } else {
            animals = this.mDomesticAnimals;
        }
        return animals.Find(x => x.AnimalModel.AnimalId == animal_id);
    }

    // 条件が合致する動物コントローラー配列を取得する
    public AnimalController[] GetLivestockAnimalControllers(int[] animal_ids, int map_id, Vector3 pos, float range_sqr, int need_affection_rate = -1) {
        // A null animal_ids, a need_affection_rate of -1, a map_id of -1 or a range_sqr of zero or
        // less each turn that filter off. Distances stay squared: for a range of 3, pass 9; an
        // animal offset (2,0,2) from pos gives 8 and is kept, while one at (3,0,1) gives 10 and is
        // dropped.
        List<AnimalController> anims = new List<AnimalController>();
        Dictionary<AnimalController, float> animal_dic = new Dictionary<AnimalController, float>();
        // sqr is only assigned inside the range branch. When range_sqr is not positive, every
        // stored key stays 0.0.
        float sqr = 0.0f;
        for(int i = 0; i < mLivestocks.Count; i++) {
            if(animal_ids != null && System.Array.IndexOf(animal_ids, mLivestocks[i].AnimalModel.AnimalId) == -1) continue;
            if(need_affection_rate != -1 && mLivestocks[i].AnimalModel.AffectionDegreeRate < need_affection_rate) continue;
            if(map_id != -1 && map_id != mLivestocks[i].AnimalModel.CurrentMapId) continue;
            if(range_sqr > 0.0f) {
                sqr = (mLivestocks[i].LocalPosition - pos).sqrMagnitude;
                if( sqr > range_sqr) continue;
            }
            anims.Add(mLivestocks[i]);
            animal_dic.Add(mLivestocks[i], sqr);
        }
        // 近い順に並び替える
        anims.Sort( delegate (AnimalController x, AnimalController y) {
            // Ascending by squared distance, so the nearest animal comes first.
            return animal_dic[x].CompareTo(animal_dic[y]);
        });
        return anims.ToArray();
    }

    /// <summary>
    /// Re-runs only the harvested-state check on livestock; pets and patrol animals are untouched.
    /// </summary>
    public void UpdateHarvestedState() {
        for(int i = 0; i < this.mLivestocks.Count; i++) {
            this.mLivestocks[i].CheckHarvestedState();
        }
    }

    // マップデータが更新された時に
    public bool CheckAnimalEvents(int map_id) {
        // 中央牧場と畜舎の時だけチェックする
        if(map_id != Define.Animal.GetBarnMapId(110) && map_id != Define.Animal.GetBarnMapId(114)) return false;

        // Cleared only after the barn-map check. On any other map the previous contents stay and
        // false is returned.
        mReadyAnimalEvents.Clear();
        TimeModel time = SingletonMonoBehaviour<UserManager>.Instance.User.Time;
        // Each livestock animal on the map lands in at most one bucket, tested in order: dead,
        // then sick, then ready to give birth.
        List<AnimalController> deads = new List<AnimalController>();
        List<AnimalController> sicks = new List<AnimalController>();
        List<AnimalController> confinements = new List<AnimalController>();
        // 家畜チェック
        for(int i = 0; i < this.mLivestocks.Count; i++)
        {
            var animal_id = this.mLivestocks[i].AnimalModel.AnimalId;
            // Only animals whose barn map equals map_id are considered; GetBarnMapId maps an
            // animal id to its barn map.
            if(map_id == Define.Animal.GetBarnMapId(animal_id))
            {
                // 死亡
                if(this.mLivestocks[i].AnimalModel.IsDead)
                {
                    // 死亡のチュートリアルイベントがあるかチェック
                    int tut_event_id = Define.Animal.GetDeadTutorialEventId(animal_id);
                    // The first dead animal with an unfinished tutorial queues that tutorial and
                    // returns true at once. mReadyAnimalEvents is filled only at the end, so it is
                    // left empty for this call.
                    if(tut_event_id != -1 && !SingletonMonoBehaviour<UserManager>.Instance.User.FinishedEvent.CheckEventFinished(tut_event_id))
                    {
                        SingletonMonoBehaviour<EventManager>.Instance.ForceQueuingEvent(tut_event_id);
                        // チュートリアルは1体のみ
                        return true;
                    }
                    else 
                    {
                        deads.Add(this.mLivestocks[i]);
                    }
                }
                else if(this.mLivestocks[i].AnimalModel.IsTakeSick)
                {
                    sicks.Add(this.mLivestocks[i]);
                }
                else if(this.mLivestocks[i].AnimalModel.GetCanConfinement(time))
                {
                    // 出産処理
                    if(this.mLivestocks[i].ReserveHook == null)
                    {
                        // 予約フックがないなら失敗
                        int confinement_type, sickbed_index;
                        // With no reserved hook, the birth is resolved on the spot (last argument
                        // true), the pregnant hook is cleared and the animal is warped back to its
                        // hook. It is not added to confinements.
                        mLivestocks[i].AnimalModel.Confinement(out confinement_type, out sickbed_index, true);
                        this.mLivestocks[i].SetPregnantHook(null);
                        this.mLivestocks[i].WarpHookPosition();
                    }
                    else 
                    {
                        // 出産のチュートリアルイベントがあるかチェック
                        int tut_event_id = Define.Animal.GetBornTutorialEventId(animal_id);
                        // Tutorial path: the birth is resolved with false, the reserve is
                        // registered from the out values, and the tutorial is queued before the
                        // early return.
                        if(tut_event_id != -1 && !SingletonMonoBehaviour<UserManager>.Instance.User.FinishedEvent.CheckEventFinished(tut_event_id)) {
                            int confinement_type, sickbed_index;
                            mLivestocks[i].AnimalModel.Confinement(out confinement_type, out sickbed_index, false);
                            this.mLivestocks[i].SetPregnantHook(null);
                            this.mLivestocks[i].WarpHookPosition();

                            // Uses the type and bed index that Confinement just produced, so it
                            // must follow that call.
                            SingletonMonoBehaviour<UserManager>.Instance.User.RegisterReserveAnimal(confinement_type, sickbed_index);
                            SingletonMonoBehaviour<EventManager>.Instance.ForceQueuingEvent(tut_event_id);
                            // チュートリアルは1体のみ
                            return true;
                        }
                        // Non-tutorial births with a reserved hook are left for the Confinement
                        // event.
                        confinements.Add(this.mLivestocks[i]);
                    }
                }
            }
        }

        var hatcheries = new List<HatcheryController>();
        var hatcheries_hens = new List<AnimalController>();
        // Eggs are checked only on the barn map for animal id 114.
        if(map_id == Define.Animal.GetBarnMapId(114)) {
            // 現在孵化しているかどうか
            int[] hatch_ids = SingletonMonoBehaviour<UserManager>.Instance.User.Farm.GetAbleToHatchEggs();
            HatcheryController[] hatcheryControllers = SingletonMonoBehaviour<FarmManager>.Instance.HatcheryControllers;
            if(hatch_ids != null && hatcheryControllers != null) {
                // Bounded by both arrays. hatch_ids values are indexes into hatcheryControllers:
                // hatch_ids {2} with three hatcheries uses hatcheryControllers[2].
                for(var i = 0; i < hatch_ids.Length && i < hatcheryControllers.Length; i++) {
                    // No free animal slot for id 114: the hen on the nest is resolved on the spot
                    // with true, the egg is unset and the hatchery state is refreshed, and no
                    // event is raised.
                    if(!SingletonMonoBehaviour<FarmManager>.Instance.GetIsEmptyAnimal(114, false)) {
                        // 出産する先がない場合は巣の上にいたニワトリにリザーブフックつけてうろうろさせる
                        var animal_id = SingletonMonoBehaviour<UserManager>.Instance.User.Farm.GetStayOnEggAnimalId(hatcheryControllers[hatch_ids[i]].Index);
                        var stay_animal = this.GetAnimalController(animal_id);
                        int confinement_type, sickbed_index;
                        stay_animal.AnimalModel.Confinement(out confinement_type, out sickbed_index, true);
                        stay_animal.SetPregnantHook(null);
                        stay_animal.WarpHookPosition();
                        SingletonMonoBehaviour<UserManager>.Instance.User.RegisterReserveAnimal(confinement_type, sickbed_index);
                        hatcheryControllers[hatch_ids[i]].UnSetHatchEgg();
                        hatcheryControllers[hatch_ids[i]].UpdateState();
                    } else {
                        // 出産のチュートリアルイベントがあるかチェック
                        if(!SingletonMonoBehaviour<UserManager>.Instance.User.FinishedEvent.CheckEventFinished(Define.Event.BORN_HEN_TUTORIAL_EVENT_ID)) {
                            // GetAnimalController returns null when no controller has this id, so
                            // stay_animal is dereferenced on the assumption that the hen exists.
                            var animal_id = SingletonMonoBehaviour<UserManager>.Instance.User.Farm.GetStayOnEggAnimalId(hatcheryControllers[hatch_ids[i]].Index);
                            var stay_animal = this.GetAnimalController(animal_id);
                            int confinement_type, sickbed_index;
                            stay_animal.AnimalModel.Confinement(out confinement_type, out sickbed_index, false);
                            stay_animal.SetPregnantHook(null);
                            stay_animal.WarpHookPosition();
                            // Only the tutorial hatch path disables the out-of-navmesh check for
                            // the hen.
                            stay_animal.DontCheckOutOfNavmesh();
                            SingletonMonoBehaviour<UserManager>.Instance.User.RegisterReserveAnimal(confinement_type, sickbed_index);
                            hatcheryControllers[hatch_ids[i]].UnSetHatchEgg();
                            SingletonMonoBehaviour<EventManager>.Instance.ForceQueuingEvent(Define.Event.BORN_HEN_TUTORIAL_EVENT_ID);
                            // 出産のチュートリアルは1体のみ
                            return true;
                        }

                        var hen_id = SingletonMonoBehaviour<UserManager>.Instance.User.Farm.GetStayOnEggAnimalId(hatcheryControllers[hatch_ids[i]].Index);
                        // The hatchery and its hen are added only together, after all three checks
                        // pass, so the HatchEgg and StayOnEggHen arrays line up index for index.
                        if(hen_id == -1) continue;
                        var animal_controller = this.mLivestocks.Find(x => x.Id == hen_id);
                        if(animal_controller == null) continue;
                        if(!SingletonMonoBehaviour<FarmManager>.Instance.CheckValidHatchery(hatcheryControllers[hatch_ids[i]].Index, animal_controller.AnimalModel)) continue;
                        hatcheries.Add(hatcheryControllers[hatch_ids[i]]);
                        hatcheries_hens.Add(animal_controller);
                    }
                }
            }
        }

        // A key is added only for a non-empty bucket. Add would throw on a duplicate key, which
        // the Clear at the top rules out.
        if(deads.Count > 0) mReadyAnimalEvents.Add(Define.Animal.EventTypeEnum.Dead, deads.ToArray());
        if(sicks.Count > 0) mReadyAnimalEvents.Add(Define.Animal.EventTypeEnum.Sick, sicks.ToArray());
        if(confinements.Count > 0) mReadyAnimalEvents.Add(Define.Animal.EventTypeEnum.Confinement, confinements.ToArray());

        if(hatcheries.Count > 0) mReadyAnimalEvents.Add(Define.Animal.EventTypeEnum.HatchEgg, hatcheries.ToArray());
        if(hatcheries_hens.Count > 0) mReadyAnimalEvents.Add(Define.Animal.EventTypeEnum.StayOnEggHen, hatcheries_hens.ToArray());

        // True only when at least one key was added in this call. The early tutorial returns above
        // also return true, but with the dictionary empty.
        return mReadyAnimalEvents.Count > 0;
    }

    /// <summary>
    /// Affects only non-livestock animals with AnimalId 102: they either go home or wander the map.
    /// </summary>
    public void UpdateWanderMapAnimals(bool is_return_home) {
        for(int i = 0; i < mDomesticAnimals.Count; i++) {
            if(mDomesticAnimals[i].AnimalModel.AnimalId == 102) {
                if(is_return_home) {
                    mDomesticAnimals[i].GoBackHome();
                } else {
                    mDomesticAnimals[i].WanderMap();
                }
            }
        }
    }

    /// <summary>
    /// The Contains check keeps each animal in the list only once.
    /// </summary>
    public void AddChasePlayerAnimal(AnimalController animal) {
        // 現在プレイヤーを追いかけている動物のリストに追加する
        if(!this.mChasePlayerAnimalList.Contains(animal)) this.mChasePlayerAnimalList.Add(animal);
    }

    public void RemoveChasePlayerAnimal(AnimalController animal) {
        this.mChasePlayerAnimalList.Remove(animal);
    }

    /// <summary>
    /// Walks backward because entries are removed inside the loop. Going forward, removing index 0
    /// of [a,b] would shift b to index 0, and the next step at index 1 would skip it.
    /// </summary>
    public void CheckChasePlayerAnimal(int player_map_id) {
        // マップ移動に合わせてマップ移動しない動物の追跡を終了させる
        for(int i = this.mChasePlayerAnimalList.Count - 1; i >= 0; i--) {
            // Animals that have already stopped chasing are dropped without a ChaseEnd call.
            if(!this.mChasePlayerAnimalList[i].IsChasing) {
                // 追跡していない動物はリストから外す
                RemoveChasePlayerAnimal(this.mChasePlayerAnimalList[i]);
            } else if(System.Array.IndexOf(Define.Animal.GetAllowedMapIds(this.mChasePlayerAnimalList[i].AnimalModel.AnimalId), player_map_id) == -1) {
                // The player moved to a map not in this animal's allowed map ids, so the chase is
                // ended before the entry is removed.
                this.mChasePlayerAnimalList[i].ChaseEnd();
                RemoveChasePlayerAnimal(this.mChasePlayerAnimalList[i]);
            }
        }
    }

    /// <summary>
    /// Calls ChaseEnd only on animals still chasing, but always empties the list. It walks backward
    /// for the same removal reason as CheckChasePlayerAnimal.
    /// </summary>
    public void EndAllChasingAnimals() {
        // プレイヤーが追跡を途中でやめた時に
        for(int i = mChasePlayerAnimalList.Count - 1; i >= 0; i--) {
            if (this.mChasePlayerAnimalList[i].IsChasing) this.mChasePlayerAnimalList[i].ChaseEnd();
            this.RemoveChasePlayerAnimal(this.mChasePlayerAnimalList[i]);
        }
    }

    /// <summary>
    /// Cry sound and sick effect are enabled only for animals whose CurrentMapId equals map_id.
    /// Every livestock animal and pet still gets CheckOutOfNavmesh, and patrol animals only get the
    /// sound toggle.
    /// </summary>
    public void SetupAnimals(int map_id) {
        for(int i = 0; i < mLivestocks.Count; i++) {
            mLivestocks[i].SetCrySoundEnable(mLivestocks[i].AnimalModel.CurrentMapId == map_id);
            mLivestocks[i].SetSickEffectEnable(mLivestocks[i].AnimalModel.CurrentMapId == map_id);
            mLivestocks[i].CheckOutOfNavmesh();
        }

        for(int i = 0; i < mDomesticAnimals.Count; i++) {
            mDomesticAnimals[i].SetCrySoundEnable(mDomesticAnimals[i].AnimalModel.CurrentMapId == map_id);
            mDomesticAnimals[i].SetSickEffectEnable(mDomesticAnimals[i].AnimalModel.CurrentMapId == map_id);
            mDomesticAnimals[i].CheckOutOfNavmesh();
        }

        for(int i = 0; i < mPatrolAnimals.Count; i++) {
            mPatrolAnimals[i].SetCrySoundEnable(mPatrolAnimals[i].CurrentMapId == map_id);
        }
    }

    /// <summary>
    /// Skips patrol animals that are inactive or disabled (for example a deactivated Sierra) and
    /// those without a PatrolAIExecutor.
    /// </summary>
    public void TryChangePatrolAnimalPattern(int hour, int minute, Define.Weather.TypeEnum weather, bool when_skipped) {
        for(int i = 0; i < mPatrolAnimals.Count; i++) {
            if(mPatrolAnimals[i].isActiveAndEnabled && mPatrolAnimals[i].PatrolAIExecutor != null) mPatrolAnimals[i].PatrolAIExecutor.TryChangePattern(hour, minute, weather, when_skipped);
        }
    }

    // シエラの移動表示設定を切り替える
    public void SetupSierraActivate(bool is_update_activate) {
        // シエラがいないコントローラーの場合は無視する
        if(mPatrolAnimals == null) return;
        // ウィドニーの牧場草原を手に入れていないなら無視する
        if(!SingletonMonoBehaviour<UserManager>.Instance.User.FinishedEvent.CheckEventFinished(Define.Event.SIERRA_END_EVENT_ID)) return;

        // Initialize can skip creating Sierra, in which case nothing changes here.
        PatrolAnimalController sierra = mPatrolAnimals.Find(x => x.Id == Define.Animal.PATROL_ANIMAL_ID_SIERRA);
        if(sierra == null) return;

        // シエラの移動抽選と表示を更新する
        if(is_update_activate) SingletonMonoBehaviour<UserManager>.Instance.User.LotteryActivateSierra();
        // 抽選結果を元に設定
        if(SingletonMonoBehaviour<UserManager>.Instance.User.IsActivateSierra) {
            // Follows the stored IsActivateSierra result. A new lottery is drawn only when
            // is_update_activate is true; Initialize passes false, so it reuses the stored
            // outcome.
            SystemUtility.Activate(sierra);
        } else {
            SystemUtility.Deactivate(sierra);
        }
    }

    /// <summary>
    /// Covers all three groups, patrol animals included.
    /// </summary>
    public void ResetAnimalsAcceptActions() {
        for(int i = 0; i < mLivestocks.Count; i++) {
            mLivestocks[i].ResetAcceptActions();
        }
        for(int i = 0; i < mDomesticAnimals.Count; i++) {
            mDomesticAnimals[i].ResetAcceptActions();
        }
        for(int i = 0; i < mPatrolAnimals.Count; i++) {
            mPatrolAnimals[i].ResetAcceptActions();
        }
    }

    #region Privates
    /// <summary>
    /// The factory parents the controller under this transform. When it returns null, nothing is
    /// added to either list and null is returned.
    /// </summary>
    private AnimalController CreateAnimalController(AnimalModel animal) {
        AnimalController animal_controller = SingletonMonoBehaviour<FarmFactory>.Instance.CreateAnimal(transform);
        if(animal_controller != null) {
            animal_controller.name = animal.Name;
            animal_controller.Initialize(animal, this.mDigActivateCallBack, this.mGetDigTransform);
            if(animal_controller == null) {
                return null;
            }
            if(Define.Animal.IsLiveStock(animal.AnimalId)) {
                mLivestocks.Add(animal_controller);
            } else {
                mDomesticAnimals.Add(animal_controller);
            }
            // Automatic door control is turned off for every animal created here.
            animal_controller.NavMeshAgentController.SetAutoControlDoor(false);
            // Masks are OR-ed onto the agent's current mask, so existing areas are kept. Ids 100
            // and 102 gain both MASK_NO_ANIMAL_CAN_PET bits, and every id except 101 gains
            // MASK_NO_HORSE_GRASS, so id 100 gets all three.
            if(animal.AnimalId == 100 || animal.AnimalId == 102) {
                int mask = animal_controller.NavMeshAgentController.GetAgentAreaMask();
                mask |= Define.NavMeshArea.MASK_NO_ANIMAL_CAN_PET_GRASS;
                mask |= Define.NavMeshArea.MASK_NO_ANIMAL_CAN_PET_SOIL;
                animal_controller.NavMeshAgentController.SetAgentAreaMask(mask);
            }
            if(animal.AnimalId != 101) {
                int mask = animal_controller.NavMeshAgentController.GetAgentAreaMask();
                mask |= Define.NavMeshArea.MASK_NO_HORSE_GRASS;
                animal_controller.NavMeshAgentController.SetAgentAreaMask(mask);
            }
        }
        return animal_controller;
    }

    /// <summary>
    /// Dispose runs before the list removal and the deferred Destroy. User data is not touched.
    /// </summary>
    private void RemoveAnimalController(AnimalController animal_controller) {
        animal_controller.Dispose();
        if(Define.Animal.IsLiveStock(animal_controller.AnimalModel.AnimalId)) {
            mLivestocks.Remove(animal_controller);
        } else {
            mDomesticAnimals.Remove(animal_controller);
        }
        GameObject.Destroy(animal_controller.gameObject);
    }

    /// <summary>
    /// Named "PatrolAnimal" plus the id, so id 3 gives "PatrolAnimal3". A null factory result is
    /// returned without being added to mPatrolAnimals.
    /// </summary>
    private PatrolAnimalController CreatePatrolAnimalController(PatrolAnimalModel patrol_animal) {
        PatrolAnimalController controller = SingletonMonoBehaviour<FarmFactory>.Instance.CreatePatrolAnimal(transform);
        if(controller != null) {
            controller.name = "PatrolAnimal" + patrol_animal.Id;
            controller.Initialize(patrol_animal);
            controller.NavMeshAgentController.SetAutoControlDoor(false);
            mPatrolAnimals.Add(controller);
        }
        return controller;
    }

    #endregion

}
