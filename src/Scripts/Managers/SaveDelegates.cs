public delegate void SaveLoadListener();

// Gives the save data to use when a saved JSON cannot be read
public delegate SaveData FunctionSaveData();
