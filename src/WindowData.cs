/*
 * Describes one window to open: its type, init data and close callback, plus the live WindowBase
 * and transform after show. show loads a prefab named after the window type, parents the clone
 * under the object named Anchor and centres it in x and y. It then wires the close callback and
 * this record into the WindowBase and runs Init and show on it.
 */
using UnityEngine;
using System;

public class WindowData
{
    public EGameWindow window_name;
    public object init_vars;
    public WindowBase windowBase;
    public Action<WindowData> m_CloseEvent;
    public bool isModal;
    public Transform transform;
    // ReSharper disable once RedundantDefaultFieldInitializer
    public object returnParametrs = null;

    public WindowData()
    {

    }

    public WindowData(EGameWindow window_name, object init_vars)
    {
        this.window_name = window_name;
        this.init_vars = init_vars;
    }
    public void hide()
    {
        if (windowBase != null)
        {
            windowBase.hide();
        }
    }

    public void init(object _init_vars)
    {
        // Needs show to have found a WindowBase first.
        windowBase.Init(_init_vars);
    }

    public void show()
    {

        try
        {
            GameObject window = ResourcesManager.instance.LoadPrefab(window_name.ToString());
            GameObject window_clone = UnityEngine.Object.Instantiate<GameObject>(window);
            window_clone.transform.parent = GameObject.Find("Anchor").transform;
            window_clone.transform.localPosition = new Vector3(0, 0, window_clone.transform.localPosition.z);
            window_clone.transform.localScale = Vector3.one;

            windowBase = window_clone.GetComponentInChildren<WindowBase>();

            if (windowBase != null)
            {
                windowBase.OnWindowCloseAction = m_CloseEvent;
                windowBase.windowData = this;

                windowBase.Init(init_vars);

                windowBase.show();
            }

            transform = window_clone.transform;
        }
        catch (System.Exception ex)
        {
            // Any exception is logged by its message only; steps done before it are not undone.
            Debug.LogError(ex.Message);
            return;
        }




    }
}
