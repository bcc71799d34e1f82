/*
 * Queues game windows and shows them one at a time in window-type order, with a separate modal
 * window that bypasses the queue. show_window adds to the queue and starts it when nothing is
 * showing; the add methods only enqueue. When a non-modal window closes, OnWindowClose removes its
 * record and shows the next one. When the queue empties, the callback given to show_windows_list
 * runs once and is cleared. A show can start the queue only while current_window is null.
 */
using System.Collections.Generic;
using UnityEngine;
using System;

public class WindowManager
{
    internal static WindowData current_window = null;

    private static List<WindowData> windowsList = new List<WindowData>();
    internal static WindowData modal_window = null;

    private static Action OnCloseWindowList=null;

    //количество окон в которое можно вернуться

    public static int WindowsCountInList
    {
        get { return windowsList.Count; }
    }

    public static void show_modal_window(EGameWindow _window_name, object _init_vars = null,Action<WindowData> close_evnt=null)
    {
        modal_window=new WindowData{window_name = _window_name , init_vars = _init_vars,
            m_CloseEvent=close_evnt,isModal=true};

        modal_window.show();

        modal_window.transform.parent.localPosition = modal_window.transform.parent.localPosition;
    }

    /// <summary>
    /// дабавляем окно в конец списка и показываем если нет других окон
    /// </summary>
    public static void show_window(EGameWindow _window_name, object _init_vars = null, Action<WindowData> close_evnt = null)
    {
        // The record goes to the end, but show_windows_list re-sorts before showing, so type order
        // decides.
        windowsList.Add(new WindowData { window_name = _window_name, init_vars = _init_vars, m_CloseEvent = close_evnt });

        if (current_window == null)
        {
            show_windows_list();
        }
      
    }
    /// <summary>
    /// добавляем окно в начало к примеру если мы хотим чтобы при нажатии в мейновском экране в магаз окно после магаза был наш рейтинг Маркет а не маэнювский экран
    /// </summary>
    public static void add_next_window_to_show_list(EGameWindow window_name, object init_vars = null)
    {
        WindowData next_window = new WindowData(window_name, init_vars);
        // show_next_window takes index 0 without sorting, so a front-inserted record is shown when
        // the current window closes. A sort before that, from show_window or
        // add_window_to_show_list, reorders it by type.
        if (windowsList.Count > 0)
        {
            windowsList.Insert(0, next_window);
        }
        else
        {
            windowsList.Add(next_window);
        }
    }


    public static void add_window_to_show_list(EGameWindow _window_name, object _init_vars = null, Action<WindowData> close_evnt = null)
    {
        windowsList.Add(new WindowData { window_name = _window_name, init_vars = _init_vars, m_CloseEvent = close_evnt });
        windowsList.Sort(sort_windows_by_priority);
        //показывать не будем добавляем только в лист
    }

    /// <summary>
    /// Orders by the enum's underlying value, so lower-valued types come first; List.Sort is
    /// unstable, so equal types may change places.
    /// </summary>
    static int sort_windows_by_priority(WindowData a, WindowData b)
    {
        return a.window_name.CompareTo(b.window_name);
    }

    public static void show_windows_list(Action _OnCloseWindowList)
    {
        // Replaces any earlier callback; it runs once when the queue runs out.
        OnCloseWindowList=_OnCloseWindowList;

        show_windows_list();


    }

    public static void show_windows_list()
    {

        windowsList.Sort(sort_windows_by_priority);

        if (current_window == null)
        {
            //get first
            show_next_window();
        }
    }

    /// <summary>
    /// Drops queued records without hiding a window already on screen and without running the
    /// finish callback.
    /// </summary>
    public static void clear_window_list()
    {
        windowsList.Clear();
        current_window = null;
    }
    private static void show_next_window()
    {
        if (windowsList.Count > 0)
        {

            //берем первое окно из списка

            current_window = windowsList[0];

            // The shown record stays at index 0 until its close removes it.
            current_window.show();
        }
        else
        {
            // The finish callback runs and is then cleared, so it fires at most once per
            // registration.
            if (OnCloseWindowList!=null)
                OnCloseWindowList.Invoke();
            OnCloseWindowList = null;

			//нет окошек
			current_window = null;
        }
    }

    public static int count_window_in_list()
    {
        return windowsList.Count;
    }

    public static bool contais_window(EGameWindow window_name)
    {
        foreach (var t in windowsList)
        {
            if (t.window_name == window_name) return true;
        }

        return false;
    }

    static void on_window_close(WindowData wnd)
    {
        if (wnd != null && wnd.isModal==false) return;
        
        current_window = null;
       windowsList.Remove(wnd);
        show_next_window();
    }

    /// <summary>
    /// проверяем если окно закрыто то закрылось окно открытое нажатием на кнопку показа просто удаляем - в противном случае показываем следующее 
    /// </summary>
    /// <param name="window"></param>
    public static void OnWindowClose(WindowBase window)
    {

        // The modal window is not in the queue, so closing it leaves the queue alone.
        if (window.windowData!=null&&window.windowData.isModal) return;
       
        // A record not in the queue is skipped, and the next queued window is still shown.
        if (window.windowData != null&&windowsList.Contains(window.windowData))
            windowsList.Remove(window.windowData);

		current_window=null;

        show_next_window();
    }

    private static WindowData FindWindow(WindowBase window)
    {
        foreach (var _window in windowsList)
        {

            if (_window.windowBase == window) return _window;

            if (_window.window_name == window.GetWindowType()) return _window;

        }

        return null;
    }

    /// <summary>
    /// Back presses reach only the queued window being shown, never the modal one.
    /// </summary>
    public static void press_back()
    {
        if (current_window != null && current_window.windowBase != null)
        {
            current_window.windowBase.OnBack();
            return;
            
        }
    }


}
