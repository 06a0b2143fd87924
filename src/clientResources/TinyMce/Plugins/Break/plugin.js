/*
 * SSML break: the breakplugin button asks for the time and inserts <break time="..."/> at the
 * cursor.
 */
tinymce.PluginManager.add('breakplugin', function (editor) {
    editor.ui.registry.addButton('breakplugin', {
        text: 'break',
        onAction: function () {
            editor.windowManager.open({
                title: 'break',
                body: { type: 'panel', items: [{ type: 'input', name: 'value', label: 'time' }] },
                buttons: [{ type: 'cancel', text: 'Cancel' }, { type: 'submit', text: 'OK', primary: true }],
                onSubmit: function (dialog) {
                    editor.selection.setContent('<break time="' + dialog.getData().value + '"/>');
                    dialog.close();
                }
            });
        }
    });
});
