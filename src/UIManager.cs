/*
 * Keeps screens by name and shows or hides them by type.
 */
using System.Collections.Generic;
using UnityEngine;

public class UIManager
{
    static UIManager instance;

    public static UIManager Instance
    {
        get
        {
            if (instance == null)
            {
                instance = new UIManager();
                // The instance is assigned before these calls, so the nested Instance access
                // returns it instead of recursing. Both screens are found under UIRoot/Canvas even
                // when inactive.
                Instance.Register("MainUI", GameObject.Find("UIRoot").transform.Find("Canvas").GetComponentInChildren<MainUI>(true));
                Instance.Register("ResultUI", GameObject.Find("UIRoot").transform.Find("Canvas").GetComponentInChildren<ResultUI>(true));
            }
            return instance;
        }
    }
    private Dictionary<string, UIBase> dicView = new Dictionary<string, UIBase>();
    public void Register(string name, UIBase view)
    {
        dicView[name] = view;
    }
    public T Open<T>() where T : UIBase
    {
        // The lookup key is the class name, so a screen registered under any other name is not
        // found here.
        string viewName = typeof(T).Name;
        UIBase view = null;
        if (dicView.ContainsKey(viewName))
        {
            view = dicView[viewName];
        }
        // Activating first lets the screen's OnEnable and OnActive run before Open.
        view.gameObject.SetActive(true);
        view.Open();
        return view as T;
    }
    public void Close<T>() where T : UIBase
    {
        string viewName = typeof(T).Name;
        if (dicView.ContainsKey(viewName))
        {
            // Close runs while the object is still active, before it is hidden.
            dicView[viewName].Close();
            dicView[viewName].gameObject.SetActive(false);
        }
    }
    public T GetView<T>() where T : UIBase
    {
        string viewName = typeof(T).Name;
        if (dicView.ContainsKey(viewName))
        {
            return dicView[viewName] as T;
        }
        // Returns null when the name is unregistered or the view is not a T.
        return default(T);
    }
}
