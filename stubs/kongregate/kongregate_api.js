// Stand-in for Kongregate's page script API (kongregateAPI), loaded into the page before the
// library is used. There is no site and no sign-in: the signed-in player is the page setting
// kongregate_username (unset: a guest), and stats.submit keeps each stat in stats.submitted and logs
// it.
var kongregateAPI = (function () {
  var api = {
    services: {
      isGuest: function () {
        return typeof kongregate_username === 'undefined' || kongregate_username === null;
      },
      getUsername: function () {
        return api.services.isGuest() ? 'Guest' : kongregate_username;
      }
    },
    stats: {
      submitted: {},
      submit: function (name, value) {
        api.stats.submitted[name] = value;
        console.log('kongregate stats.submit ' + name + ' ' + value);
      }
    }
  };
  return {
    loadAPI: function (callback) {
      // Calls back once loaded, later, as the real script does.
      setTimeout(callback, 10);
    },
    getAPI: function () {
      return api;
    }
  };
})();
