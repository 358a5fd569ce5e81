/// <summary>
/// Holds a theatre layout as item ids (stage, wall, floor, chair and an array of interior slots)
/// and turns those ids into positions in the player's own or a friend's item lists on UserStatus.
/// The single-item index properties return 0 when the list is absent and -1 when no entry matches.
/// The interior properties return one position per slot, with -1 for empty or unmatched slots.
/// Setting resets a deck to empty, while Clone, Copy and the full constructor copy the interior
/// array, so two decks never share it.
/// </summary>
[System.Serializable]
public class TheatreDeckData
{
    public int stageId;
    public int wallId;
    public int floorId;
    public int chairId;
    public int[] interiorId;

    public TheatreDeckData() { }
    /// <summary>
    /// Copies interiorId_ element by element, so later changes to the caller's array do not reach
    /// this deck; a null array throws.
    /// </summary>
    public TheatreDeckData(int stageId_, int wallId_, int floorId_, int chairId_, int[] interiorId_)
    {
        stageId = stageId_;
        wallId = wallId_;
        floorId = floorId_;
        chairId = chairId_;
        interiorId = new int[interiorId_.Length];
        for (int i = 0; i < interiorId_.Length; ++i)
        {
            interiorId[i] = interiorId_[i];
        }
    }

    /// <summary>
    /// Position of the first stageList entry whose id equals stageId, in the order held by
    /// UserStatus. A null list gives 0 and a missing id gives -1.
    /// </summary>
    public int stageIdx
    {
        get
        {
            var listStage = Singleton<UserStatus>.GetInstance().stageList;
            if (listStage == null) return 0;
            foreach (var item in listStage)
            {
                if (item.id == stageId)
                {
                    return listStage.IndexOf(item);
                }
            }
            return -1;
        }
    }

    public int wallIdx
    {
        get
        {
            var listWall = Singleton<UserStatus>.GetInstance().wallList;
            if (listWall == null) return 0;

            foreach (var item in listWall)
            {
                if (item.id == wallId)
                {
                    return listWall.IndexOf(item);
                }
            }
            return -1;
        }
    }

    public int floorIdx
    {
        get
        {
            var listFloor = Singleton<UserStatus>.GetInstance().floorList;
            if (listFloor == null) return 0;

            foreach (var item in listFloor)
            {
                if (item.id == floorId)
                {
                    return listFloor.IndexOf(item);
                }
            }
            return -1;
        }
    }

    public int chairIdx
    {
        get
        {
            var listChair = Singleton<UserStatus>.GetInstance().chairList;
            if (listChair == null) return 0;

            foreach (var item in listChair)
            {
                if (item.id == chairId)
                {
                    return listChair.IndexOf(item);
                }
            }
            return -1;
        }
    }

    /// <summary>
    /// interiorId must be set before this is read. Example: interiorId {5, 0, 9} with list ids [9,
    /// 5] gives {1, -1, 0}. With no list at all, every slot is -1.
    /// </summary>
    public int[] interiorIdx
    {
        get
        {
            var listInterior = Singleton<UserStatus>.GetInstance().interiorList;
            var idxList = new int[interiorId.Length];
            if (listInterior == null)
            {
                for(int i = 0; i < interiorId.Length; ++i)
                {
                    idxList[i] = -1;
                }
                return idxList;
            }

            for (int i = 0; i < interiorId.Length; ++i)
            {
                // Id 0 marks an empty slot and is never looked up.
                if (interiorId[i] == 0)
                {
                    idxList[i] = -1;
                    continue;
                }
                // Preset to -1, so a slot whose id is absent from the list stays -1.
                idxList[i] = -1;
                foreach (var item in listInterior)
                {
                    if (item.id == interiorId[i])
                    {
                        idxList[i] = listInterior.IndexOf(item);
                        break;
                    }
                }
            }
            return idxList;
        }
    }

    /// <summary>
    /// Same lookup as stageIdx, but against friendStageList on UserStatus instead of the player's
    /// own list.
    /// </summary>
    public int friendStageIdx
    {
        get
        {
            var listStage = Singleton<UserStatus>.GetInstance().friendStageList;
            if (listStage == null) return 0;
            foreach (var item in listStage)
            {
                if (item.id == stageId)
                {
                    return listStage.IndexOf(item);
                }
            }
            return -1;
        }
    }

    public int friendWallIdx
    {
        get
        {
            var listWall = Singleton<UserStatus>.GetInstance().friendWallList;
            if (listWall == null) return 0;

            foreach (var item in listWall)
            {
                if (item.id == wallId)
                {
                    return listWall.IndexOf(item);
                }
            }
            return -1;
        }
    }

    public int friendFloorIdx
    {
        get
        {
            var listFloor = Singleton<UserStatus>.GetInstance().friendFloorList;
            if (listFloor == null) return 0;

            foreach (var item in listFloor)
            {
                if (item.id == floorId)
                {
                    return listFloor.IndexOf(item);
                }
            }
            return -1;
        }
    }

    public int friendChairIdx
    {
        get
        {
            var listChair = Singleton<UserStatus>.GetInstance().friendChairList;
            if (listChair == null) return 0;

            foreach (var item in listChair)
            {
                if (item.id == chairId)
                {
                    return listChair.IndexOf(item);
                }
            }
            return -1;
        }
    }

    /// <summary>
    /// Same slot mapping as interiorIdx, but against friendInteriorList.
    /// </summary>
    public int[] friendInteriorIdx
    {
        get
        {
            var listInterior = Singleton<UserStatus>.GetInstance().friendInteriorList;
            var idxList = new int[interiorId.Length];
            if (listInterior == null)
            {
                for (int i = 0; i < interiorId.Length; ++i)
                {
                    idxList[i] = -1;
                }
                return idxList;
            }

            for (int i = 0; i < interiorId.Length; ++i)
            {
                if (interiorId[i] == 0)
                {
                    idxList[i] = -1;
                    continue;
                }
                idxList[i] = -1;
                foreach (var item in listInterior)
                {
                    if (item.id == interiorId[i])
                    {
                        idxList[i] = listInterior.IndexOf(item);
                        break;
                    }
                }
            }
            return idxList;
        }
    }
    /// <summary>
    /// Empties the deck: the four ids become 0 and twelve interior slots are set to -1. The
    /// interior index properties map those slots to -1 unless a list item has id -1.
    /// </summary>
    public void Setting()
    {
        stageId = 0;
        wallId = 0;
        floorId = 0;
        chairId = 0;
        interiorId = new int[12];
        for (int i = 0; i < interiorId.Length; ++i)
        {
            interiorId[i] = -1;
        }
    }

    /// <summary>
    /// Returns a new deck with the same ids and its own copy of the interior array.
    /// </summary>
    public TheatreDeckData Clone()
    {
        TheatreDeckData clone = new TheatreDeckData();
        clone.stageId = stageId;
        clone.wallId = wallId;
        clone.floorId = floorId;
        clone.chairId = chairId;
        clone.interiorId = new int[interiorId.Length];
        for (int i = 0; i < interiorId.Length; ++i)
        {
            clone.interiorId[i] = interiorId[i];
        }
        return clone;
    }

    /// <summary>
    /// Overwrites this deck from data_, allocating a new interior array sized to data_'s;
    /// data_.interiorId must not be null.
    /// </summary>
    public void Copy(TheatreDeckData data_)
    {
        stageId = data_.stageId;
        wallId = data_.wallId;
        floorId = data_.floorId;
        chairId = data_.chairId;
        interiorId = new int[data_.interiorId.Length];
        for (int i = 0; i < data_.interiorId.Length; ++i)
        {
            interiorId[i] = data_.interiorId[i];
        }
    }

    /// <summary>
    /// Serializable pair of float arrays, skill and series, with no behaviour of its own.
    /// </summary>
    [System.Serializable]
    public class SkillBonus
    {
        public float[] skill;
        public float[] series;
    }
}
