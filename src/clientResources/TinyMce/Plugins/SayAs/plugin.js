/*
 * SSML say-as: the sayasplugin button asks for the interpret-as and wraps the selected text in
 * <say-as interpret-as="...">.
 */
tinymce.PluginManager.add('sayasplugin', function (editor) {
    editor.ui.registry.addButton('sayasplugin', {
        text: 'say-as',
        onAction: function () {
            editor.windowManager.open({
                title: 'say-as',
                body: { type: 'panel', items: [{ type: 'input', name: 'value', label: 'interpret-as' }] },
                buttons: [{ type: 'cancel', text: 'Cancel' }, { type: 'submit', text: 'OK', primary: true }],
                onSubmit: function (dialog) {
                    editor.selection.setContent('<say-as interpret-as="' + dialog.getData().value + '">' + editor.selection.getContent() + '</say-as>');
                    dialog.close();
                }
            });
        }
    });
});
